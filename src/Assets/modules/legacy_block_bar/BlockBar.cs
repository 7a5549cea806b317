/*
 * Shows an amount as a row of UI blocks, one block per whole unit, with the last touched block
 * partly filled, and reports which block was clicked. The first block comes from the scene. A lazy
 * initializer registers it, copies its colors and hooks its click, and Awake forces this before
 * anything else reads the list. Setting maxActions clones that first block or destroys blocks from
 * the end. Setting activeActions or the colors pushes new fill values and colors into every block.
 */
using System.Collections.Generic;
using System.Linq;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Logger;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.modules.legacy_block_bar {
  public class BlockBar : MonoBehaviour, com.tinylabproductions.TLPLib.Components.Interfaces.IMB_Awake,
                                          com.tinylabproductions.TLPLib.Components.Interfaces.IMB_Start {
    [NotNull] [SerializeField, FormerlySerializedAs("firstBlock")]
    BlockBarElement _firstBlock;
    [SerializeField] bool activeOnlyLast;
    [SerializeField] Color inactiveColor = new Color(1, 1, 1, 0.3f);

    /// <summary>
    /// Index 0 is always the scene block and clones follow in creation order. maxActions never lets
    /// the list drop below one entry.
    /// </summary>
    readonly List<BlockBarElement> blockList = new List<BlockBarElement>();

    /// <summary>
    /// Built in the constructor but run only on first read, so the serialized reference is read
    /// after Unity has filled it in. maxActions reads it before cloning, which keeps the scene
    /// block at index 0 even if the size is set before Awake.
    /// </summary>
    readonly LazyVal<BlockBarElement> firstBlockL;

    BlockBarElement firstBlock => firstBlockL.strict;

    float _activeActions = 1;
    Color activeColor, backgroundColor;

    /// <summary>
    /// Emits 1-based block numbers: the scene block pushes 1, and each clone pushes the list size
    /// right after it was added.
    /// </summary>
    readonly Subject<int> _click = new Subject<int>();
    public IObservable<int> click => _click;

    BlockBar() {
      firstBlockL = F.lazy(() => {
        blockList.Add(_firstBlock);
        activeColor = _firstBlock.bar.color;
        backgroundColor = _firstBlock.backgroundColor;
        _firstBlock
          .gameObject.uiClick()
          .subscribe(base.gameObject, _ => _click.push(1));
        refreshColors();
        return _firstBlock;
      });
    }

    /// <summary>
    /// Setting an equal value does nothing; any other value refills every block at once.
    /// </summary>
    public float activeActions {
      get => _activeActions;
      set {
        if (_activeActions == value) return;
        _activeActions = value;
        refreshValues();
      }
    }

    public void Awake() {
      firstBlockL.strict.forSideEffects();
    }

    public void Start() { refreshValues(); }

    void refreshValues() {
      // Rounded up so a fractional amount claims a block, e.g. 2.3 needs 3 blocks.
      var activeActionsI = (uint) Mathf.CeilToInt(activeActions);

      // An amount larger than the bar can show is logged and clamped, e.g. 5 on a 3-block bar
      // fills all 3.
      if (maxActions < activeActionsI) {
        if (Log.d.isWarn())
          Log.d.warn($"{nameof(BlockBar)}({name}) active={activeActions} when max={maxActions}!");
        activeActionsI = maxActions;
      }

      for (var index = 0; index < blockList.Count; index++) {
        // The last touched block gets the fraction, e.g. 2.3 gives 0.3; the epsilon makes whole
        // numbers give 1 instead of 0, e.g. 3 gives 3 - 2 = 1. A clamped bar's last block is full.
        blockList[index].value = index == activeActionsI - 1 
          ? (activeActions > activeActionsI ? 1 : activeActions - Mathf.Floor(activeActions - 0.00001f)) 
          : activeOnlyLast 
            ? 0 
            : index < activeActionsI 
              ? 1 
              : 0;
      }
    }

    void refreshColors() {
      for (var i = 0; i < blockList.Count; i++) {
        var block = blockList[i];
        block.activeColor = activeColor;
        block.inactiveColor = inactiveColor;
        block.backgroundColor = backgroundColor;
      }
    }

    /// <summary>
    /// Colors are pushed before values so the blocks repaint their fill with the new colors.
    /// </summary>
    public void setColors(Color active, Color inactive, Color background) {
      activeColor = active;
      inactiveColor = inactive;
      backgroundColor = background;
      refreshColors();
      refreshValues();
    }

    /// <summary>
    /// Uses the given color for all three, keeping the alphas the inactive and background colors
    /// have now.
    /// </summary>
    public void setColors(Color active) {
      setColors(
        active, active.withAlpha(inactiveColor.a),
        active.withAlpha(backgroundColor.a)
      );
    }

    public uint maxActions {
      get { return (uint) blockList.Count; }
      set {
        // Zero is raised to 1, so the scene block is never destroyed here.
        value = System.Math.Max(value, 1);
        while (blockList.Count < value) {
          // Clones start at 0 and take the current colors; the values of existing blocks are not
          // recomputed here.
          var clone = Instantiate(firstBlock);
          clone.transform.SetParent(transform, false);
          clone.activeColor = activeColor;
          clone.inactiveColor = inactiveColor;
          clone.backgroundColor = backgroundColor;
          clone.value = 0;
          blockList.Add(clone);
          // Captured per clone so each one reports its own 1-based position.
          var number = blockList.Count;
          clone.gameObject.uiClick().subscribe(base.gameObject, _ => _click.push(number));
        }
        while (blockList.Count > value) {
          Destroy(blockList.Last().gameObject);
          blockList.RemoveAt(blockList.Count - 1);
        }
      }
    }

    /// <summary>
    /// Blocks that are not a T are skipped: the as-cast gives null for them and opt turns that into
    /// nothing.
    /// </summary>
    public void withEachElement<T>(System.Action<T> f) where T : BlockBarElement {
      foreach (var block in blockList) {
        foreach (var e in F.opt(block as T)) f(e);
      }
    }

    /// <summary>
    /// Same type filter for one index; ind must lie within blockList or the indexer throws.
    /// </summary>
    public void withIndElement<T>(int ind, System.Action<T> f) where T : BlockBarElement {
      foreach (var e in F.opt(blockList[ind] as T)) f(e);
    }

    public void withEachIndAndElement<T>(System.Action<int, T> f) where T : BlockBarElement {
      for (var index = 0; index < blockList.Count; index++) {
        var block = blockList[index];
        foreach (var e in F.opt(block as T)) f(index, e);
      }
    }
  }
}
