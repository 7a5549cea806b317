// The start: does the engine's part and no more. It builds a small scene from the project's
// components (fields set as a scene file would set them), runs frames through the engine
// stand-in's loop and prints what happened.
using System;
using Assets.modules.code_events.Events;
using Assets.modules.code_events.MoveTowards;
using Assets.modules.code_events.Triggers;
using UnityEngine;

static class Program {
  static void Main() {
    var door = new GameObject("Door");
    var target = new GameObject("Target");
    target.transform.position = new Vector3(3, 0, 0);

    // A mover that says when it arrives.
    var mover = new GameObject("Mover");
    var arrived = mover.AddComponent<LogMessage>();
    arrived.Message = "Mover arrived";
    mover.SetActive(false);
    var move = mover.AddComponent<MoveTowardsAccelerated>();
    Engine.set(move, "_target", target.transform);
    Engine.set(move, "onFinish", new CodeEvent[] { arrived });
    Engine.set(move, "initialSpeed", 2f);

    // On start: log, close the door, start the mover, and again one second later.
    var level = new GameObject("Level");
    var log = level.AddComponent<LogMessage>();
    log.Message = "Level started";
    var closeDoor = Engine.set(level.AddComponent<EnableDisableGameObject>(), "_gameObject", door);
    var startMover = Engine.set(level.AddComponent<EnableDisableGameObject>(), "_gameObject", mover);
    Engine.set(startMover, "_enabled", true);
    var later = level.AddComponent<LogMessage>();
    later.Message = "One second later";
    var delayed = Engine.set(level.AddComponent<CodeEventDelayed>(), "codeEvents", new CodeEvent[] { later });
    Engine.set(delayed, "delaySeconds", 1f);
    var block = level.AddComponent<EventBlock>();
    Engine.set(block, "events", new CodeEvent[] { log, closeDoor, startMover, delayed });
    Engine.set(level.AddComponent<UnityEventOnStart>(), "codeEvent", new CodeEvent[] { block });

    Console.WriteLine($"Before the first frame: door active = {door.activeSelf}");
    for (var frame = 1; frame <= 12; frame++) {
      Engine.frame(0.25f);
      Console.WriteLine($"Frame {frame} (t = {Time.time:F2}): door active = {door.activeSelf}, mover at {mover.transform.position}");
    }
  }
}
