namespace Rendazo.Utils.Classes
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using System.Linq;
  using Rendazo.Utils.Interfaces;

  /// <summary>
  /// An observable list kept sorted by its comparer, so a bound view sees every item in order.
  /// </summary>
  public class RendazoSortedList<T> : ObservableCollection<T>
  {
    private readonly IComparer<T> _comparer;

    /// <summary>
    /// With Duplicates.AddDublicates, the only mode, an item goes after the equal items present.
    /// </summary>
    public RendazoSortedList(Duplicates duplicates, IComparer<T> comparer)
    {
      _comparer = comparer;
    }

    /// <summary>
    /// Adds the first count items. clear empties the list first; resetNotification raises one
    /// Reset at the end instead of one notification per change.
    /// </summary>
    public void Load(IEnumerable<T> items, bool clear, bool resetNotification, int count)
    {
      if (clear)
        (resetNotification ? Items : this).Clear();
      foreach (var item in items.Take(count))
      {
        if (resetNotification)
          Items.Insert(IndexAfterEqual(item), item);
        else
          Add(item);
      }
      if (resetNotification)
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    protected override void InsertItem(int index, T item)
    {
      base.InsertItem(IndexAfterEqual(item), item);
    }

    private int IndexAfterEqual(T item)
    {
      var low = 0;
      var high = Items.Count;
      while (low < high)
      {
        var middle = (low + high) / 2;
        if (_comparer.Compare(Items[middle], item) <= 0)
          low = middle + 1;
        else
          high = middle;
      }
      return low;
    }
  }
}
