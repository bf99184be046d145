using System;
using System.Collections;
using DataObjects.NET;
using DataObjects.NET.Exceptions;
using Xunit;

namespace DataObjects.NET.Tests
{
  public class CollectionBaseTests
  {
    class RecordingCollection : MarshalByRefLockableCollectionBase
    {
      public ArrayList Calls = new ArrayList();
      public object FailOnComplete;

      public IList Items { get { return List; } }

      protected override void OnInsert(int index, object value) { Calls.Add("insert " + value); }
      protected override void OnInsertComplete(int index, object value) { Check(value); }
      protected override void OnSet(int index, object oldValue, object newValue) { Calls.Add("set " + oldValue + ">" + newValue); }
      protected override void OnSetComplete(int index, object oldValue, object newValue) { Check(newValue); }
      protected override void OnRemove(int index, object value) { Calls.Add("remove " + value); }
      protected override void OnClear() { Calls.Add("clear"); }

      void Check(object value)
      {
        if (Equals(value, FailOnComplete))
          throw new InvalidOperationException("vetoed");
      }
    }

    class Item : ILockable
    {
      public bool Locked;
      public void Lock(bool recursive) { Locked = true; }
    }

    [Fact]
    public void HooksRunOnEveryChange()
    {
      var c = new RecordingCollection();
      c.Items.Add("a");
      c.Items.Insert(0, "b");
      c.Items[1] = "c";
      c.Items.Remove("b");
      c.Clear();
      Assert.Equal(new object[] { "insert a", "insert b", "set a>c", "remove b", "clear" }, c.Calls.ToArray());
      Assert.Equal(0, c.Count);
    }

    [Fact]
    public void FailedCompletionHookUndoesAddInsertAndSet()
    {
      var c = new RecordingCollection { FailOnComplete = "x" };
      c.Items.Add("a");
      Assert.Throws<InvalidOperationException>(() => c.Items.Add("x"));
      Assert.Throws<InvalidOperationException>(() => c.Items.Insert(0, "x"));
      Assert.Throws<InvalidOperationException>(() => c.Items[0] = "x");
      Assert.Equal(new object[] { "a" }, new ArrayList(c.Items).ToArray());
      Assert.Throws<ArgumentNullException>(() => c.Items.Add(null));
    }

    [Fact]
    public void LockedCollectionRefusesChangesAndRecursiveLockReachesItems()
    {
      var c = new RecordingCollection();
      var item = new Item();
      c.Items.Add(item);
      c.Lock();
      Assert.True(c.IsLocked);
      Assert.False(item.Locked);
      Assert.Throws<InstanceIsLockedException>(() => c.Items.Add(new Item()));
      Assert.Throws<InstanceIsLockedException>(() => c.Clear());
      Assert.Throws<InstanceIsLockedException>(() => c.RemoveAt(0));
      c.Lock(true);
      Assert.True(item.Locked);
      Assert.Equal(1, c.Count);
    }
  }
}
