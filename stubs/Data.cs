// Stand-in for the Inter.Data library, which can't be had: maps the models onto SQLite tables
// through the ADO.NET provider that the application's config names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Text;
using Inter.Data.Config;
using Inter.Data.Mapping;

namespace Inter.Data.Mapping
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        private string _Name;

        public TableAttribute(string name)
        {
            _Name = name;
        }

        public string Name
        {
            get { return _Name; }
        }
    }

    public interface IDataModel<T>
    {
        T New();
    }
}

namespace Inter.Data.Config
{
    public static class DataConfig
    {
        /// <summary>
        /// Opens the connection string named AppCms of the application's config.
        /// </summary>
        public static DbConnection Open()
        {
            ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["AppCms"];
            DbConnection conn = DbProviderFactories.GetFactory(setting.ProviderName).CreateConnection();
            conn.ConnectionString = setting.ConnectionString;
            conn.Open();
            return conn;
        }
    }
}

namespace Inter.Data.SqlQuery
{
    public enum SqlLogic { And, Or, None }

    public enum SqlComparison { Equal }

    public enum SortType { ASC }

    public class Execution<T> where T : IDataModel<T>, new()
    {
        public DataQuery<T> Select()
        {
            return new DataQuery<T>("SELECT * FROM {0}");
        }

        public DataQuery<T> Count()
        {
            return new DataQuery<T>("SELECT COUNT(*) FROM {0}");
        }

        public DataQuery<T> Remove()
        {
            return new DataQuery<T>("DELETE FROM {0}");
        }

        /// <summary>
        /// Inserts every column; an int Id of 0 is left out, so that the table numbers the row.
        /// </summary>
        public DataQuery<T> Append(T model)
        {
            DataQuery<T> query = new DataQuery<T>(null);
            PropertyInfo[] columns = DataQuery<T>.Columns.Where(c => !(c.Name == "Id" && 0.Equals(c.GetValue(model, null)))).ToArray();
            string[] values = columns.Select(c => query.Param(c.GetValue(model, null))).ToArray();
            query.Head = "INSERT INTO {0} (" + string.Join(", ", columns.Select(c => c.Name)) + ") VALUES (" + string.Join(", ", values) + ")";
            return query;
        }

        /// <summary>
        /// Writes every column but Id to the row of the model's Id.
        /// </summary>
        public DataQuery<T> Update(T model)
        {
            DataQuery<T> query = new DataQuery<T>(null);
            string[] sets = DataQuery<T>.Columns.Where(c => c.Name != "Id").Select(c => c.Name + " = " + query.Param(c.GetValue(model, null))).ToArray();
            query.Head = "UPDATE {0} SET " + string.Join(", ", sets);
            return query.Where(SqlLogic.And, SqlComparison.Equal, "Id", typeof(T).GetProperty("Id").GetValue(model, null));
        }

        public DataQuery<T> Update(string field, object value)
        {
            DataQuery<T> query = new DataQuery<T>(null);
            query.Head = "UPDATE {0} SET " + field + " = " + query.Param(value);
            return query;
        }
    }

    /// <summary>
    /// One statement on the model's table: conditions and order are added by the methods below,
    /// Realize runs it, and enumerating a Select reads its rows.
    /// </summary>
    public class DataQuery<T> : IEnumerable<T> where T : IDataModel<T>, new()
    {
        internal static readonly PropertyInfo[] Columns = typeof(T).GetProperties();
        private static readonly string Table = "[" + ((TableAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute))).Name + "]";
        private string _Head;
        private StringBuilder _where = new StringBuilder();
        private string _order = string.Empty;
        private List<object> _values = new List<object>();
        private object _Result;

        internal DataQuery(string head)
        {
            _Head = head;
        }

        internal string Head
        {
            set { _Head = value; }
        }

        public object Result
        {
            get { return _Result; }
        }

        internal string Param(object value)
        {
            _values.Add(value);
            return "@p" + (_values.Count - 1);
        }

        private DataQuery<T> Condition(SqlLogic logic, string condition)
        {
            // The first condition's logic is not written; None joins as And.
            _where.Append(_where.Length == 0 ? " WHERE " : logic == SqlLogic.Or ? " OR " : " AND ");
            _where.Append(condition);
            return this;
        }

        public DataQuery<T> Where(SqlLogic logic, SqlComparison comparison, string field, object value)
        {
            return Condition(logic, field + " = " + Param(value));
        }

        public DataQuery<T> And(SqlComparison comparison, string field, object value)
        {
            return Where(SqlLogic.And, comparison, field, value);
        }

        public DataQuery<T> Or(SqlComparison comparison, string field, object value)
        {
            return Where(SqlLogic.Or, comparison, field, value);
        }

        public DataQuery<T> Like(SqlLogic logic, string field, string text)
        {
            return Condition(logic, "instr(" + field + ", " + Param(text) + ") > 0");
        }

        public DataQuery<T> In(SqlLogic logic, string field, IEnumerable values)
        {
            List<string> names = new List<string>();
            foreach (object value in values)
                names.Add(Param(value));
            return Condition(logic, field + " IN (" + string.Join(", ", names) + ")");
        }

        public DataQuery<T> OrderBy(SortType sort, params string[] fields)
        {
            _order = " ORDER BY " + string.Join(", ", fields.Select(f => f + " " + sort));
            return this;
        }

        private DbCommand Command(DbConnection conn)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = string.Format(_Head, Table) + _where + _order;
            for (int i = 0; i < _values.Count; i++)
            {
                DbParameter param = cmd.CreateParameter();
                param.ParameterName = "@p" + i;
                param.Value = _values[i];
                cmd.Parameters.Add(param);
            }
            return cmd;
        }

        /// <summary>
        /// Runs the statement; Result is then the count of a Count, else the rows changed.
        /// </summary>
        public void Realize()
        {
            using (DbConnection conn = DataConfig.Open())
            using (DbCommand cmd = Command(conn))
                _Result = _Head.StartsWith("SELECT COUNT") ? Convert.ToInt32(cmd.ExecuteScalar()) : cmd.ExecuteNonQuery();
        }

        public IEnumerator<T> GetEnumerator()
        {
            List<T> rows = new List<T>();
            using (DbConnection conn = DataConfig.Open())
            using (DbCommand cmd = Command(conn))
            using (DbDataReader reader = cmd.ExecuteReader())
                while (reader.Read())
                {
                    T row = new T();
                    foreach (PropertyInfo column in Columns)
                    {
                        object value = reader[column.Name];
                        if (value != DBNull.Value)
                            column.SetValue(row, Convert.ChangeType(value, column.PropertyType), null);
                    }
                    rows.Add(row);
                }
            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
