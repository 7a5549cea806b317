/*
 * One block of a BlockBar: value sets the fill and color of its bar image, and it fires the
 * activate or deactivate hook when the value changes to 1 or to 0.
 */
using System;
using com.tinylabproductions.TLPLib.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.modules.legacy_block_bar {
  public class BlockBarElement : MonoBehaviour {
    /// <summary>
    /// Starts at -1 so the first set to 0 or 1 always counts as a change and runs its hook.
    /// </summary>
    float _value = -1;
    public Image bar;
    [Header("Optional")]
    public Image background;

    [NonSerialized] public Color inactiveColor;
    [NonSerialized] public Color activeColor;

    public float value {
      set {
        // Without a background image, an empty block is drawn full in the inactive color instead
        // of vanishing.
        if (value == 0 && background == null) {
          bar.fillAmount = 1;
          bar.color = inactiveColor;
        }
        else {
          bar.fillAmount = value;
          bar.color = activeColor;
        }
        if (value == 1 && _value != 1) activate();
        else if (value == 0 && _value != 0) deactivate();
        _value = value;
      }
    }

    /// <summary>
    /// Reads as white when there is no background image, and writes are then dropped.
    /// </summary>
    public Color backgroundColor {
      get { return background == null ? Color.white : background.color; }
      set {
        if (background != null) { 
          background.color = value;
        }
      }
    }

    protected virtual void activate() {
     
    }
    protected virtual void deactivate() {
      
    }
  }
}
