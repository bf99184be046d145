using System;
using Xunit;

namespace DataObjects.NET.Tests
{
  public class KeyTests
  {
    [Fact]
    public void KeysFormatAndParseBackEqual()
    {
      Key plain = new Key(42);
      Assert.Equal("ID: 42", plain.ToString());
      Assert.Equal(plain, Key.Parse(plain.ToString()));
      Key typed = new Key(42, 7);
      Assert.Equal("ID: L42; TypeID: I7", typed.ToString());
      Key parsed = Key.Parse(typed.ToString());
      Assert.Equal(42, parsed.ID);
      Assert.Equal(7, parsed.TypeID);
      Assert.True(parsed == plain);
      Assert.True(parsed != new Key(43));
    }

    [Fact]
    public void MalformedKeysAreRefused()
    {
      Key result;
      Assert.False(Key.TryParse("ID: -5", out result));
      Assert.False(Key.TryParse("ID: G5", out result));
      Assert.Equal(Key.Empty, result);
      Assert.Throws<ArgumentNullException>(() => Key.Parse(null));
      Assert.Throws<InvalidOperationException>(() => Key.Parse("five"));
    }
  }
}
