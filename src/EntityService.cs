/*
 * Maps Entity subclasses onto one PostgreSQL table each through Npgsql. Reads filter by column =
 * @pN conditions taken from a Criteria. Writes use only the properties in AssignedValues, with the
 * key column left out of the INSERT and SET lists. Every statement goes through Command, which
 * binds values as p0, p1, … in list order, and Query copies result columns back onto properties by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Npgsql;
using VALRELIO.Runtime.Biz.Query;

namespace VALRELIO.Services.TrustManagement
{
    /// <summary>
    /// PostgreSQL 上的实体存取。每次调用打开自己的连接，连接加入调用方的 TransactionScope。
    /// </summary>
    public abstract class EntityService<T> where T : Entity, new()
    {
        private readonly string _table;
        private readonly string _idColumn;

        protected EntityService(string table, string idColumn)
        {
            _table = table;
            _idColumn = idColumn;
        }

        /// <summary>
        /// 连接字符串：环境变量 TRUSTMANAGEMENT_DB，默认本机 PostgreSQL
        /// </summary>
        public static string ConnectionString
        {
            get { return Environment.GetEnvironmentVariable("TRUSTMANAGEMENT_DB") ?? "Host=localhost;Username=trust;Password=trust;Database=trust"; }
        }

        public IList<T> GetEntityList(Criteria criteria)
        {
            List<KeyValuePair<string, object>> conditions = criteria.Filter == null ? new List<KeyValuePair<string, object>>() : criteria.Filter.Conditions;
            // Example: RequestReplyCodeCriteria("1001", "1002") gives " WHERE RequesterPlat = @p0
            // AND ReplayPlat = @p1". An empty Criteria gives no WHERE clause and so returns every
            // row.
            string where = conditions.Count == 0 ? "" : " WHERE " + string.Join(" AND ", conditions.Select((c, i) => c.Key + " = @p" + i));
            return Query<T>("SELECT * FROM " + _table + where, conditions.Select(c => c.Value).ToArray());
        }

        public long InsertEntity(T entity)
        {
            // Columns and parameters both come from this one list, so they stay in step. For
            // example, PlatformCode and IsLocal assigned give INSERT INTO platform (PlatformCode,
            // IsLocal) VALUES (@p0, @p1) RETURNING PlatformID.
            List<KeyValuePair<string, object>> values = entity.AssignedValues.Where(v => v.Key != _idColumn).ToList();
            string sql = "INSERT INTO " + _table + " (" + string.Join(", ", values.Select(v => v.Key)) + ") VALUES ("
                + string.Join(", ", values.Select((v, i) => "@p" + i)) + ") RETURNING " + _idColumn;
            using (NpgsqlConnection conn = Open())
            using (NpgsqlCommand cmd = Command(conn, sql, values.Select(v => v.Value).ToArray()))
            {
                // The unboxing cast needs the key column to come back as a 64-bit integer. The new
                // key is returned but is not set on the entity.
                return (long)cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// 只更新被赋值的属性
        /// </summary>
        public int SaveChanges(T entity)
        {
            List<KeyValuePair<string, object>> values = entity.AssignedValues.Where(v => v.Key != _idColumn).ToList();
            // The key's placeholder index is values.Count because its value is appended after all
            // the SET values. Example: PlatformID 5 with PlatformName assigned gives SET
            // PlatformName = @p0 WHERE PlatformID = @p1.
            string sql = "UPDATE " + _table + " SET " + string.Join(", ", values.Select((v, i) => v.Key + " = @p" + i))
                + " WHERE " + _idColumn + " = @p" + values.Count;
            // Throws KeyNotFoundException if the key was never assigned on the entity. Returns the
            // number of rows updated, which is 0 when no row has that key.
            return Execute(sql, values.Select(v => v.Value).Append(entity.AssignedValues[_idColumn]).ToArray());
        }

        public int DeleteEntity(long id)
        {
            return Execute("DELETE FROM " + _table + " WHERE " + _idColumn + " = @p0", id);
        }

        protected static int Execute(string sql, params object[] values)
        {
            using (NpgsqlConnection conn = Open())
            using (NpgsqlCommand cmd = Command(conn, sql, values))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 按列名（不区分大小写）填充 TRow 的属性，没有对应属性的列跳过
        /// </summary>
        protected static List<TRow> Query<TRow>(string sql, params object[] values) where TRow : new()
        {
            List<TRow> result = new List<TRow>();
            using (NpgsqlConnection conn = Open())
            using (NpgsqlCommand cmd = Command(conn, sql, values))
            using (NpgsqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    TRow row = new TRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // A NULL column leaves the property at its default and, on an Entity, out
                        // of AssignedValues. Columns that are read do enter AssignedValues, so
                        // SaveChanges on a loaded entity writes back every non-null column it
                        // read.
                        if (!reader.IsDBNull(i))
                        {
                            // PostgreSQL folds unquoted names to lowercase, so columns come back
                            // as e.g. platformcode; the case-insensitive match maps that to
                            // PlatformCode.
                            typeof(TRow).GetProperty(reader.GetName(i), BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance)?.SetValue(row, reader.GetValue(i));
                        }
                    }
                    result.Add(row);
                }
            }
            return result;
        }

        private static NpgsqlConnection Open()
        {
            NpgsqlConnection conn = new NpgsqlConnection(ConnectionString);
            conn.Open();
            return conn;
        }

        private static NpgsqlCommand Command(NpgsqlConnection conn, string sql, object[] values)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
            {
                // Null goes in as DBNull.Value, the ADO.NET form of SQL NULL.
                cmd.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
            }
            return cmd;
        }
    }
}
