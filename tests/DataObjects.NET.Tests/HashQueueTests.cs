using System;
using DataObjects.NET.Helpers;
using Xunit;

namespace DataObjects.NET.Tests
{
  public class HashQueueTests
  {
    [Fact]
    public void CountsRepeatsDequeuesInOrderAndSkipsRemoved()
    {
      var q = new HashQueue();
      q.Enqueue("a");
      q.Enqueue("b");
      q.Enqueue("a");
      q.Enqueue("c");
      Assert.Equal(4, q.Count);
      q.Remove("b");
      Assert.Equal(3, q.Count);
      Assert.False(q.Contains("b"));
      var copy = new object[3];
      q.CopyTo(copy, 0);
      Assert.Equal(new object[] { "a", "a", "c" }, copy);
      Assert.Equal("a", q.Dequeue());
      Assert.Equal("a", q.Dequeue());
      Assert.Equal("c", q.Dequeue());
      Assert.Equal(0, q.Count);
      q.Enqueue("d");
      q.Remove("d");
      q.Enqueue("d");
      Assert.Equal("d", ((HashQueue) q.Clone()).Dequeue());
    }

    [Fact]
    public void EnqueueOnceDropsItemsAlreadyQueued()
    {
      var q = new HashQueue(true);
      q.Enqueue("a");
      q.Enqueue("a");
      Assert.Equal(1, q.Count);
      Assert.Equal("a", q.Dequeue());
      q.Enqueue("a");
      Assert.Equal(0, q.Count);
      Assert.Throws<ArgumentException>(() => q.Add("a", "b"));
    }
  }
}
