// Stand-in for the SQL Server provider, which can't be had here: LINQ to SQL takes its compact-edition
// mode for a connection string whose Data Source ends in .sdf and gets this provider from
// DbProviderFactories as System.Data.SqlServerCe.3.5 (registered in src/Web.config). It rewrites the
// T-SQL it is given for MariaDB and hands on to MySqlConnector. The Data Source file's name is the
// MariaDB database (dbo.sdf: dbo); the other keys of the connection string are MySqlConnector's.
namespace System.Data.SqlServerCe
{
  using System.Collections;
  using System.Data.Common;
  using System.Linq;
  using System.Text.RegularExpressions;
  using MySqlConnector;

  /// <summary>
  /// Only CreateConnection is overridden, so the other Create methods fall back to
  /// DbProviderFactory's, which return null, unlike SqlCeProviderFactory, which gives its own
  /// command, parameter and other objects.
  /// </summary>
  public sealed class SqlCeProviderFactory : DbProviderFactory
  {
    public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

    public override DbConnection CreateConnection() { return new SqlCeConnection(); }
  }

  public sealed class SqlCeConnection : DbConnection
  {
    private string _connectionString;
    internal readonly MySqlConnection Inner = new MySqlConnection();

    public override string ConnectionString
    {
      get { return _connectionString; }
      set
      {
        _connectionString = value;
        var builder = new DbConnectionStringBuilder { ConnectionString = value };
        builder["Database"] = IO.Path.GetFileNameWithoutExtension((string)builder["Data Source"]);
        builder.Remove("Data Source");
        Inner.ConnectionString = builder.ConnectionString;
      }
    }

    public override string Database { get { return Inner.Database; } }
    public override string DataSource { get { return Inner.DataSource; } }
    public override string ServerVersion { get { return Inner.ServerVersion; } }
    public override ConnectionState State { get { return Inner.State; } }
    public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
    public override void Open() { Inner.Open(); }
    public override void Close() { Inner.Close(); }
    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Inner.BeginTransaction(isolationLevel); }
    protected override DbCommand CreateDbCommand() { return new SqlCeCommand { Connection = this }; }

    protected override void Dispose(bool disposing)
    {
      if (disposing) Inner.Dispose();
      base.Dispose(disposing);
    }
  }

  public sealed class SqlCeCommand : DbCommand
  {
    private readonly MySqlParameterCollection _parameters = new MySqlCommand().Parameters;

    public override string CommandText { get; set; }
    public override int CommandTimeout { get; set; }
    public override CommandType CommandType { get; set; } = CommandType.Text;
    public override bool DesignTimeVisible { get; set; }
    public override UpdateRowSource UpdatedRowSource { get; set; }
    protected override DbConnection DbConnection { get; set; }
    protected override DbTransaction DbTransaction { get; set; }
    protected override DbParameterCollection DbParameterCollection { get { return _parameters; } }

    protected override DbParameter CreateDbParameter() { return new MySqlParameter(); }
    public override void Cancel() { }
    /// <summary>
    /// Prepare does nothing here, unlike SqlCeCommand, which prepares the command on the data
    /// source; ToMySql builds a new MySqlCommand on every execution in any case.
    /// </summary>
    public override void Prepare() { }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return new SqlCeDataReader(ToMySql().ExecuteReader(behavior)); }
    public override int ExecuteNonQuery() { return ToMySql().ExecuteNonQuery(); }
    public override object ExecuteScalar() { return ToMySql().ExecuteScalar(); }

    /// <summary>
    /// The command for MariaDB: rewritten text and the input parameters; output and return values
    /// stay unset.
    /// </summary>
    private MySqlCommand ToMySql()
    {
      // Only text commands are rewritten; a stored procedure's name goes to MariaDB unchanged.
      var command = new MySqlCommand(CommandType == CommandType.Text ? Rewrite(CommandText) : CommandText, ((SqlCeConnection)Connection).Inner, (MySqlTransaction)Transaction);
      command.CommandType = CommandType;
      foreach (MySqlParameter parameter in _parameters)
      {
        if (parameter.Direction == ParameterDirection.Input)
        {
          command.Parameters.Add(parameter.Clone());
        }
      }
      if (CommandType == CommandType.StoredProcedure)
      {
        // SQL Server lets a call leave out a parameter that has a default; MariaDB gets NULL for it.
        var declared = new MySqlCommand(CommandText, command.Connection) { CommandType = CommandType.StoredProcedure };
        MySqlCommandBuilder.DeriveParameters(declared);
        foreach (MySqlParameter parameter in declared.Parameters)
        {
          if (parameter.Direction == ParameterDirection.Input && !command.Parameters.Contains(parameter.ParameterName))
          {
            command.Parameters.AddWithValue(parameter.ParameterName, DBNull.Value);
          }
        }
      }
      return command;
    }

    /// <summary>
    /// T-SQL to MariaDB: [name] to `name`, SELECT TOP (n) to LIMIT n, EXEC of a procedure with named
    /// arguments to CALL with the same arguments in order.
    /// </summary>
    public static string Rewrite(string sql)
    {
      sql = Regex.Replace(sql, @"\[([^\]]*)\]", "`$1`");
      var exec = Regex.Match(sql, @"^EXEC (?:@\w+ = )?(\S+)(.*)$", RegexOptions.Singleline);
      if (exec.Success)
      {
        // Example: EXEC @RETURN_VALUE = [dbo].[sp_X] @IN_KNr = @p0, @IN_Typ = @p1 first becomes
        // EXEC @RETURN_VALUE = `dbo`.`sp_X` ..., then gives CALL `dbo`.`sp_X`(@p0, @p1). The names
        // left of each = are dropped, so the order in the text is the order of the call.
        var arguments = Regex.Matches(exec.Groups[2].Value, @"@\w+ = (@\w+)").Cast<Match>().Select(o => o.Groups[1].Value);
        return string.Format("CALL {0}({1})", exec.Groups[1].Value, string.Join(", ", arguments));
      }
      var top = Regex.Match(sql, @"^SELECT TOP \((\w+)\) (.*)$", RegexOptions.Singleline);
      if (top.Success)
      {
        // Example: SELECT TOP (1) a FROM t gives SELECT a FROM t LIMIT 1.
        return string.Format("SELECT {0} LIMIT {1}", top.Groups[2].Value, top.Groups[1].Value);
      }
      return sql;
    }
  }

  /// <summary>
  /// MySqlConnector's reader, whose typed getters convert the value that MariaDB gives.
  /// </summary>
  public sealed class SqlCeDataReader : DbDataReader
  {
    private readonly DbDataReader _inner;

    internal SqlCeDataReader(DbDataReader inner) { _inner = inner; }

    public override object this[int ordinal] { get { return _inner[ordinal]; } }
    public override object this[string name] { get { return _inner[name]; } }
    public override int Depth { get { return _inner.Depth; } }
    public override int FieldCount { get { return _inner.FieldCount; } }
    public override bool HasRows { get { return _inner.HasRows; } }
    public override bool IsClosed { get { return _inner.IsClosed; } }
    public override int RecordsAffected { get { return _inner.RecordsAffected; } }

    public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(_inner.GetValue(ordinal)); }
    public override byte GetByte(int ordinal) { return Convert.ToByte(_inner.GetValue(ordinal)); }
    public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
    public override char GetChar(int ordinal) { return Convert.ToChar(_inner.GetValue(ordinal)); }
    public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
    public override string GetDataTypeName(int ordinal) { return _inner.GetDataTypeName(ordinal); }
    public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(_inner.GetValue(ordinal)); }
    public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(_inner.GetValue(ordinal)); }
    public override double GetDouble(int ordinal) { return Convert.ToDouble(_inner.GetValue(ordinal)); }
    public override Type GetFieldType(int ordinal) { return _inner.GetFieldType(ordinal); }
    public override float GetFloat(int ordinal) { return Convert.ToSingle(_inner.GetValue(ordinal)); }
    public override Guid GetGuid(int ordinal) { var value = _inner.GetValue(ordinal); return value is Guid ? (Guid)value : Guid.Parse(value.ToString()); }
    public override short GetInt16(int ordinal) { return Convert.ToInt16(_inner.GetValue(ordinal)); }
    public override int GetInt32(int ordinal) { return Convert.ToInt32(_inner.GetValue(ordinal)); }
    public override long GetInt64(int ordinal) { return Convert.ToInt64(_inner.GetValue(ordinal)); }
    public override string GetName(int ordinal) { return _inner.GetName(ordinal); }
    public override int GetOrdinal(string name) { return _inner.GetOrdinal(name); }
    public override string GetString(int ordinal) { return Convert.ToString(_inner.GetValue(ordinal)); }
    public override object GetValue(int ordinal) { return _inner.GetValue(ordinal); }
    public override int GetValues(object[] values) { return _inner.GetValues(values); }
    public override bool IsDBNull(int ordinal) { return _inner.IsDBNull(ordinal); }
    public override bool NextResult() { return _inner.NextResult(); }
    public override bool Read() { return _inner.Read(); }
    public override DataTable GetSchemaTable() { return _inner.GetSchemaTable(); }
    public override IEnumerator GetEnumerator() { return ((IEnumerable)_inner).GetEnumerator(); }
    public override void Close() { _inner.Close(); }
  }
}
