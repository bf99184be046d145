namespace DataObjects.NET
{
  using System;
  using System.Collections.Specialized;
  using System.Globalization;
  using System.Text.RegularExpressions;
  using DataObjects.NET.Exceptions;

  /// <summary>
  /// The parts of a connection URL: <c>scheme://[user[:password]@]host[:port][/database][?Name=Value&amp;...]</c>.
  /// <see cref="Database"/> is the text after the "/" that follows host[:port], so <c>host/db</c> gives "db"
  /// and <c>host//abs/path.fdb</c> gives "/abs/path.fdb". User, password, database and parameter
  /// values are URL-unescaped (%XX).
  /// </summary>
  public class ConnectionInfo
  {
    private static readonly Regex urlRegex = new Regex(
      @"^(?<scheme>[A-Za-z][A-Za-z0-9+.\-]*)://" +
      @"(?:(?<user>[^:@/?]*)(?::(?<password>[^@/?]*))?@)?" +
      @"(?<host>[^:/?@]+)(?::(?<port>\d{1,5}))?" +
      @"(?:/(?<database>[^?]*))?" +
      @"(?:\?(?<params>.*))?$", RegexOptions.Singleline);

    private string scheme;
    private string host;
    private int port;
    private string database;
    private string user;
    private string password;
    private NameValueCollection parameters = new NameValueCollection();

    /// <summary>Gets the scheme (selects the driver).</summary>
    public string Scheme { get { return scheme; } }
    /// <summary>Gets the host.</summary>
    public string Host { get { return host; } }
    /// <summary>Gets the port; 0 when the URL names none.</summary>
    public int Port { get { return port; } }
    /// <summary>Gets the database; "" when the URL names none.</summary>
    public string Database { get { return database; } }
    /// <summary>Gets the user; "" when the URL names none.</summary>
    public string User { get { return user; } }
    /// <summary>Gets the password; "" when the URL names none.</summary>
    public string Password { get { return password; } }
    /// <summary>Gets the parameters by name (case-insensitive); a missing one gives null.</summary>
    public NameValueCollection Params { get { return parameters; } }

    /// <summary>
    /// Parses the <paramref name="url"/>.
    /// </summary>
    /// <exception cref="InvalidConnectionUrlException">The URL is malformed.</exception>
    public ConnectionInfo(string url)
    {
      Match match = urlRegex.Match(url);
      if (!match.Success)
        throw new InvalidConnectionUrlException(string.Format("Invalid connection URL: \"{0}\".", url));
      scheme = match.Groups["scheme"].Value;
      host = match.Groups["host"].Value;
      if (match.Groups["port"].Success)
        port = int.Parse(match.Groups["port"].Value, CultureInfo.InvariantCulture);
      user = Uri.UnescapeDataString(match.Groups["user"].Value);
      password = Uri.UnescapeDataString(match.Groups["password"].Value);
      database = Uri.UnescapeDataString(match.Groups["database"].Value);
      string query = match.Groups["params"].Value;
      if (query != "")
        foreach (string pair in query.Split('&')) {
          int i = pair.IndexOf('=');
          parameters[Uri.UnescapeDataString(pair.Substring(0, i))] = Uri.UnescapeDataString(pair.Substring(i + 1));
        }
    }
  }
}
