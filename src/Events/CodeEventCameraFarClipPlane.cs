/*
 * Overrides or restores the main camera's far clip plane. An event with a value sets the plane; an
 * event without one puts back the plane saved before the first override. Nothing happens when
 * there is no main camera.
 */
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class CodeEventCameraFarClipPlane : CodeEvent
  {
    /// <summary>
    /// Static, so every instance shares it. With the camera at 1000, an override of 50 saves 1000,
    /// a later override of 20 keeps 1000, and an empty event restores 1000.
    /// </summary>
    private static Option<float> originalCameraFarClip = Option<float>.None;

    [SerializeField, NotNull]
    private UnityOptionFloat cameraFarClip;

    public override void onEvent() 
    {
      var camera = Camera.main;
      if (camera)
      {
        cameraFarClip.value.voidFold(() =>
        {
          foreach (var cameraClip in originalCameraFarClip)
          {
            camera.farClipPlane = cameraClip;
          }

          originalCameraFarClip = Option<float>.None;
        }, cameraClipOverride =>
        {
          if (originalCameraFarClip.isNone)
            originalCameraFarClip = camera.farClipPlane.some();

          camera.farClipPlane = cameraClipOverride;
        });
      }
    }
  }

}
