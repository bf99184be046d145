using System;
using System.Text.RegularExpressions;

namespace DataObjects.NET
{
  /// <summary>
  /// Represents a unique identifier of some instance of <see cref="DataObject"/>.
  /// </summary>
  [Serializable]
  public struct Key: IComparable, IEquatable<Key>
  {
    /// <summary>
    /// Represents the default instance of <see cref="Key"/>
    /// that does not pointing to any instance of <see cref="DataObject"/>.
    /// </summary>
    public static readonly Key Empty = new Key(0);

    /// <summary>
    /// Only id takes part in equality, hashing and comparison. Two keys with the same id but
    /// different type ids are equal.
    /// </summary>
    private long id;
    private int typeId;

    /// <summary>
    /// Gets the unique ID number for an instance of <see cref="DataObject"/>.
    /// </summary>
    public long ID {
      get { return id; }
    }

    /// <summary>
    /// Sets the <see cref="ID">ID</see> property.
    /// </summary>
    /// <param name="id">A unique ID number of the target object.</param>
    internal void SetID(long id)
    {
      this.id = id;
    }

    /// <summary>
    /// Gets value indicating the type of the instance of <see cref="DataObject"/>.
    /// </summary>
    public int TypeID {
      get { return typeId; }
    }

    /// <summary>
    /// Gets a <see cref="bool"/> value indicating is key contains
    /// information about type of <see cref="DataObject"/>.
    /// </summary>
    public bool ContainsTypeID {
      // A type id of 0 means the key carries no type. SetTypeID and the two-argument constructor
      // reject values of 0 or less, so any type id that was set is positive.
      get { return typeId > 0; }
    }

    /// <summary>
    /// Sets the <see cref="TypeID">TypeID</see> property.
    /// </summary>
    /// <param name="typeId">A value indicating the type of target <see cref="DataObject"/>.</param>
    internal void SetTypeID(int typeId)
    {
      // Validation runs before assignment, so a rejected value leaves the key unchanged.
      ValidateTypeId(typeId);
      this.typeId = typeId;
    }

    #region ToString(), Parse(), TryParse()

    /// <summary>
    /// Returns the <see cref="String"/> representation of the object.
    /// </summary>
    /// <returns>The string that rerpesents the object.</returns>
    public override string ToString()
    {
      // The output is "ID: 5" without a type, or "ID: L42; TypeID: I7" with one.
      if (typeId == 0)
        return "ID: " + id.ToString();
      return string.Format("ID: L{0}; TypeID: I{1}", id, typeId);
    }

    /// <summary>
    /// Converts the specified string form of a key to its <see cref="Key"/> equivalent.
    /// </summary>
    /// <param name="s">The string form of key.</param>
    /// <exception cref="ArgumentNullException">
    /// Input string <paramref name="s"/> parameter is <see langword="null"/>.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Input string <paramref name="s"/> parameter is not in valid format.
    /// </exception>
    /// <returns>A <see cref="Key"/> instance that is equivalent to the input string.</returns>
    public static Key Parse(string s)
    {
      // Null is checked here so that it raises ArgumentNullException. TryParse would only return
      // false for it.
      if (s == null)
        throw new ArgumentNullException("Input string must not be null.");

      Key result;
      if (TryParse(s, out result))
        return result;

      throw new InvalidOperationException("Format of the input string is not correct.");
    }

    /// <summary>
    /// Converts the specified string form of a key for the given session to its <see cref="Key"/> equivalent.
    /// </summary>
    /// <param name="s">The string form of key.</param>
    /// <param name="session">The <see cref="Session"/> which contains instance of <see cref="DataObject"/>
    /// identified by resulting key.</param>
    /// <exception cref="ArgumentNullException">
    /// Input string <paramref name="s"/> parameter is <see langword="null"/>.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    /// Session <paramref name="session"/> parameter is <see langword="null"/>.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Input string <paramref name="s"/> parameter is not in valid format.
    /// </exception>
    /// <returns>A <see cref="Key"/> instance that is equivalent to the input string.</returns>
    public static Key Parse(string s, Session session)
    {
      // The session is checked before s is parsed, so a null session is reported even when s is
      // also invalid.
      if (session == null)
        throw new ArgumentNullException("Sesion must not be null.");

      Key key = Parse(s);
      DataObject dataObject = session[key];
      if(dataObject == null)
        throw new InvalidOperationException("The specified string does not corresponds to any valid DataObject key.");
      int objectTypeId = dataObject.Key.TypeID;
      // A key without a type takes the type of the stored object. A key with a type must match
      // that object's type.
      if (key.typeId == 0)
        key.typeId = objectTypeId;
      else if (objectTypeId != key.typeId)
        throw new InvalidOperationException("Invalid type id.");
      return key;
    }

    /// <summary>
    /// Converts the specified string form of a key to its <see cref="Key"/> equivalent.
    /// </summary>
    /// <param name="s">The string form of key.</param>
    /// <param name="result">When this method returns, contains the <see cref="Key"/> equivalent to the string 
    /// provided to this method, if the conversion succeeded, or <see cref="Empty"/> for this <see cref="Key"/>
    /// type if the conversion failed.</param>
    /// <returns>
    /// Returns <see langword="true"/> if <paramref name="s"/> is a valid key;
    /// otherwise, <see langword="false"/>.
    /// </returns>
    public static bool TryParse(string s, out Key result)
    {
      // Any exception from parsing becomes a false result, with result set to Empty.
      try
      {
        return TryParseInternal(s, out result);
      }
      catch
      {
        result = Empty;
        return false;
      }
    }

    /// <summary>
    /// Converts the specified string form of a key to its <see cref="Key"/> equivalent for the
    /// given session.
    /// </summary>
    /// <param name="s">The string form of key.</param>
    /// <param name="session">The <see cref="Session"/> which contains instance of <see cref="DataObject"/>
    /// identified by resulting key.</param>
    /// <param name="result">When this method returns, contains the <see cref="Key"/> equivalent
    /// to the string provided to this method, if the conversion succeeded, or <see cref="Empty"/> 
    /// for this <see cref="Key"/> type if the conversion failed.</param>
    /// <returns>
    /// Returns <see langword="true"/> if <paramref name="s"/> is a valid key of an object
    /// in the <paramref name="session"/>; otherwise, <see langword="false"/>.
    /// </returns>
    public static bool TryParse(string s, Session session, out Key result)
    {
      try
      {
        bool parsed = TryParseInternal(s, out result);
        if (parsed)
        {
          // A null session gives false here, while Parse(s, session) throws for it.
          DataObject dataObject = session == null ? null : session[result];
          if (dataObject == null)
          {
            result = Empty;
            return false;
          }
          int objectTypeId = dataObject.Key.TypeID;
          if (result.typeId == 0)
            result.typeId = objectTypeId;
          else if (objectTypeId != result.typeId)
          {
            result = Empty;
            return false;
          }
        }
        return parsed;
      }
      catch
      {
        // Exceptions from the session indexer are also swallowed here.
        result = Empty;
        return false;
      }
    }

    #endregion

    #region Overridden members: Equals, GetHashCode, etc...

    /// <summary>
    /// Returns boolean value indicating if this <see cref="Key"/> object
    /// is equal to specified <paramref name="obj">object</paramref>.
    /// </summary>
    /// <param name="obj">The object to compare with this <see cref="Key"/> object.</param>
    /// <returns><see langword="true"/> if <paramref name="obj">object</paramref> is
    /// <see cref="Key"/> object with equal internal representation; otherwise, <see langword="false"/>.
    /// </returns>
    public override bool Equals(object obj)
    {
      if (obj == null || !(obj is Key))
        return false;
      return id == ((Key)obj).id;
    }

    /// <inheritdoc/>
    public bool Equals(Key other)
    {
      return id == other.id;
    }

    internal static bool TryParseInternal(string s, out Key result)
    {
      // Every false return below leaves result as Empty.
      result = Empty;
      if (s == null || s == "")
        return false;

      NumericFormat format;
      NumericFormat typeFormat;
      long idValue;
      int typeIdValue = 0;

      // Whitespace is removed first because the pattern allows none. "ID: L42; TypeID: I7" becomes
      // "ID:L42;TypeID:I7".
      s = Regex.Replace(s, @"\s+", ""); // remove all ws
      // The pattern is an optional "id:" prefix, an optional format letter, and digits.
      // After that comes an optional ";" with an optional "typeid:" prefix, a format letter and
      // digits. Only digits are allowed, so a minus sign never matches.
      Match match = Regex.Match(s, @"^(id\:)?(?'format'[a-z])?(?'id'\d+)(\;(typeid\:)?(?'typeformat'[a-z])?(?'typeid'\d+))?$", RegexOptions.IgnoreCase);
      if (!match.Success)
        return false;

      format = ParseNumericFormat(match.Groups["format"].Value);
      typeFormat = ParseNumericFormat(match.Groups["typeformat"].Value);

      // When the format letter is absent, the id defaults to long and the type id to int.
      if (format == NumericFormat.Undefined)
        format = NumericFormat.Long;

      if (typeFormat == NumericFormat.Undefined)
        typeFormat = NumericFormat.Int;

      // Only the long format is accepted for the id. "G" maps to Guid but is rejected here, and so
      // is any unrecognized letter.
      switch (format)
      {
      case NumericFormat.Long:
        if (!long.TryParse(match.Groups["id"].Value, out idValue))
        {
          return false;
        }
        break;
      default:
        return false;
      }
      switch (typeFormat)
      {
      case NumericFormat.Int:
        // The result of int.TryParse is ignored. A type id that does not fit in an int is left as
        // 0, and the key is then built without a type.
        if (match.Groups["typeid"].Success)
          int.TryParse(match.Groups["typeid"].Value, out typeIdValue);
        break;
      default:
        return false;
      }

      if (format == NumericFormat.Long && typeFormat == NumericFormat.Int)
      {
        // A type id of 0 must use the single-argument constructor, because the two-argument one
        // throws for 0.
        result = typeIdValue == 0 ? new Key(idValue) : new Key(idValue, typeIdValue);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Undefined means no format letter was given. Unknown means the letter was not recognized.
    /// </summary>
    private enum NumericFormat {
      Int, Long, Guid, Undefined, Unknown
    }

    private static NumericFormat ParseNumericFormat(string format) {
      if(format == null || format == "")
        return NumericFormat.Undefined;
      switch(format.ToUpper()) {
        case "L" : return NumericFormat.Long;
        case "I": return NumericFormat.Int;
        case "G": return NumericFormat.Guid;
      }
      return NumericFormat.Unknown;
    }

    /// <summary>
    /// Serves as a hash function for a particular type, suitable for use in hashing algorithms and data structures like a hash table.
    /// </summary>
    /// <returns>A hash code for the current object.</returns>
    /// <filterpriority>2</filterpriority>
    public override int GetHashCode()
    {
      // The hash uses id only, which keeps it consistent with Equals.
      return id.GetHashCode();
    }
    #endregion

    /// <summary>
    /// Compares the <see cref="Key"/> instance with another value.
    /// </summary>
    /// <param name="obj">Any object.</param>
    /// <returns>A 32-bit signed integer that indicates the comparison.</returns>
    /// <exception cref="InvalidCastException"><paramref name="obj"/> can't 
    /// be unboxed as <see cref="Key"/> value type.</exception>
    int IComparable.CompareTo(object obj)
    {
      // The argument's ID is compared to this key's ID, so sorting orders keys by descending ID.
      // For example, keys 1 and 5 sort as 5, 1.
      return ((Key)obj).ID.CompareTo(ID);
    }

    /// <summary>
    /// The object is considered equal to current if its <see cref="ID">ID</see>
    /// is equal to ID of <paramref name="a"/>.
    /// </summary>
    /// <param name="a">A <see cref="Key"/> object to compare with the current object.</param>
    /// <returns><see langword="true"/> if the current object is equal to <paramref name="a"/> parameter; 
    /// otherwise, false.</returns>
    public static bool operator ==(Key a, Key b)
    {
      return a.id == b.id;
    }

    /// <summary>
    /// The object is not equal to current if its <see cref="ID">ID</see> property is
    /// not equal to ID of <paramref name="a"/>.
    /// </summary>
    /// <param name="a">A <see cref="Key"/> object to compare with the current object.</param>
    /// <returns><see langword="false"/> if the current object is equal to <paramref name="a"/>
    /// parameter; otherwise, true.</returns>
    public static bool operator !=(Key a, Key b)
    {
      return a.id != b.id;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Key"/> structure with the
    /// specified identificator.
    /// </summary>
    /// <param name="id">A unique number of the target object.</param>
    public Key(long id)
    {
      this.id = id;
      // A struct constructor must assign every field before it returns.
      this.typeId = 0;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Key"/> structure with the
    /// specified identificator and type identificator.
    /// </summary>
    /// <param name="id">A unique ID number of the target object.</param>
    /// <param name="typeId">A value indicating the type of target <see cref="DataObject"/>.
    /// </param>
    internal Key(long id, int typeId)
    {
      this.id = id;
      this.typeId = typeId;
      ValidateTypeId(typeId);
    }

    /// <summary>
    /// This takes a long, so int arguments widen without loss.
    /// </summary>
    private static void ValidateTypeId(long typeId)
    {
      if (typeId <= 0L)
        throw new ArgumentException("The value of typeId can't be less or equal to zero.", "typeId");
    }
  }
}
