using System;
using System.Collections.Generic;
using System.Linq;
using JALDATIX.Standard.Classes;

namespace JALDATIX.Standard.Wrapper
{
  /// <summary>
  /// The items of one category offered for selection, each in a <see cref="SelectionWrapper{T}"/>.
  /// </summary>
  public class SelectionList<TCategory, TItem> : Notifier
  {
    private List<SelectionWrapper<TItem>> selectableItems = new List<SelectionWrapper<TItem>>();

    /// <summary>
    /// Raised when an item's selection changes.
    /// </summary>
    public event EventHandler SelectedChanged;

    /// <param name="items">The items, all unselected; null gives an empty list.</param>
    public SelectionList(TCategory category, IEnumerable<TItem> items)
    {
      Category = category;
      foreach (var item in items ?? Enumerable.Empty<TItem>())
      {
        AddItem(item, false, false);
      }
    }

    public TCategory Category { get; }

    public IReadOnlyList<SelectionWrapper<TItem>> SelectableItems => selectableItems;

    public IEnumerable<TItem> SelectedItems => selectableItems.Where(i => i.IsSelected).Select(i => i.WrappedValue);

    /// <summary>
    /// Appends <paramref name="item"/>; with <paramref name="raiseSelectedChanged"/> false, adding
    /// it selected raises no <see cref="SelectedChanged"/>.
    /// </summary>
    public void AddItem(TItem item, bool select, bool raiseSelectedChanged)
    {
      var wrapper = new SelectionWrapper<TItem>(item) { IsSelected = select };
      wrapper.SelectedChanged += (_, _) => SelectedChanged?.Invoke(this, EventArgs.Empty);
      selectableItems.Add(wrapper);
      RaisePropertyChanged(nameof(SelectableItems));
      if (select && raiseSelectedChanged)
      {
        SelectedChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Puts the selected items first, each group keeping its order.
    /// </summary>
    public void SortSelectableItemsBySelected()
    {
      selectableItems = selectableItems.OrderBy(i => !i.IsSelected).ToList();
      RaisePropertyChanged(nameof(SelectableItems));
    }
  }
}
