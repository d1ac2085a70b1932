using System;
using System.Data.Common;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;
using Newtonsoft.Json;

namespace JALDATIX.Nhibernate.Configurations
{
    /// <summary>
    /// Stores a value that has no table of its own (a list of values, a point) as JSON text in one
    /// column. The runtime types of list items are written along, so polymorphic lists come back as
    /// they were.
    /// </summary>
    public class JsonType<T> : IUserType
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        public SqlType[] SqlTypes => new SqlType[] { new StringClobSqlType() };

        public Type ReturnedType => typeof(T);

        public bool IsMutable => true;

        public new bool Equals(object x, object y) => ReferenceEquals(x, y) || (x != null && y != null && ToJson(x) == ToJson(y));

        public int GetHashCode(object x) => x == null ? 0 : ToJson(x).GetHashCode();

        public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
        {
            object text = rs[names[0]];
            return text == null || text == DBNull.Value ? null : JsonConvert.DeserializeObject<T>((string)text, Settings);
        }

        public void NullSafeSet(DbCommand cmd, object value, int index, ISessionImplementor session) =>
            cmd.Parameters[index].Value = value == null ? (object)DBNull.Value : ToJson(value);

        public object DeepCopy(object value) => value == null ? null : JsonConvert.DeserializeObject<T>(ToJson(value), Settings);

        public object Replace(object original, object target, object owner) => DeepCopy(original);

        public object Assemble(object cached, object owner) => DeepCopy(cached);

        public object Disassemble(object value) => DeepCopy(value);

        private static string ToJson(object value) => JsonConvert.SerializeObject(value, typeof(T), Settings);
    }
}
