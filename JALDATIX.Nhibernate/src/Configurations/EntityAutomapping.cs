using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using FluentNHibernate;
using FluentNHibernate.Automapping;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using FluentNHibernate.Conventions;
using FluentNHibernate.Conventions.AcceptanceCriteria;
using FluentNHibernate.Conventions.Helpers;
using FluentNHibernate.Conventions.Inspections;
using FluentNHibernate.Conventions.Instances;
using JALDATIX.Application.Domain;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Tool.hbm2ddl;

namespace JALDATIX.Nhibernate.Configurations
{
    /// <summary>
    /// Maps the entities of one namespace by convention onto a Firebird database, and creates or
    /// updates its schema when the session factory is built. Only properties with a setter are
    /// mapped; lists of values and points are stored as JSON text; free text and JSON strings are
    /// text blobs; Firebird identifiers are kept within 31 characters.
    /// </summary>
    public class EntityAutomapping : DefaultAutomappingConfiguration
    {
        private readonly string entityNamespace;
        private readonly ISet<Type> hierarchyRoots;

        /// <param name="entityNamespace">The namespace whose entity classes are mapped.</param>
        /// <param name="hierarchyRoots">Abstract classes whose subclasses share the root's table.</param>
        public EntityAutomapping(string entityNamespace, params Type[] hierarchyRoots)
        {
            this.entityNamespace = entityNamespace;
            this.hierarchyRoots = new HashSet<Type>(hierarchyRoots);
        }

        public override bool ShouldMap(Type type) =>
            type.Namespace == entityNamespace && type.IsClass && IsEntity(type) && !type.IsGenericTypeDefinition;

        public override bool ShouldMap(Member member) => member.IsProperty && member.CanWrite && base.ShouldMap(member);

        public override bool AbstractClassIsLayerSupertype(Type type) => !hierarchyRoots.Any(root => root.IsAssignableFrom(type));

        public override bool IsDiscriminated(Type type) => hierarchyRoots.Any(root => root.IsAssignableFrom(type));

        private static bool IsEntity(Type type)
        {
            for (Type t = type.BaseType; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Entity<>))
                    return true;
            return false;
        }

        /// <summary>
        /// Builds the session factory of the entities of <paramref name="entityAssemblyType"/>'s
        /// assembly; <paramref name="alter"/> adds the overrides a model needs.
        /// </summary>
        public FluentConfiguration Configure(string connectionString, Type entityAssemblyType, Action<AutoPersistenceModel> alter, IInterceptor interceptor)
        {
            var model = AutoMap.Assembly(entityAssemblyType.Assembly, this)
                .Conventions.Add(new JsonValueConvention(), new TextConvention(), new IdConvention(), ForeignKey.EndsWith("Id"),
                    DefaultLazy.Never(), Table.Is(x => Shorten(x.EntityType.Name)));
            alter?.Invoke(model);
            return Fluently.Configure()
                .Database(new FirebirdConfiguration().ConnectionString(connectionString))
                .Mappings(m => m.AutoMappings.Add(model))
                .ExposeConfiguration(c =>
                {
                    if (interceptor != null)
                        c.SetInterceptor(interceptor);
                    new SchemaUpdate(c).Execute(false, true);
                });
        }

        private static string Shorten(string name) => name.Length <= 31 ? name : name.Substring(0, 31);

        /// <summary>
        /// Lists of values and points are one JSON column each; lists of interface items (the measure
        /// points) are stored as NHibernate stores serializable values, so they keep what JSON leaves out.
        /// </summary>
        private class JsonValueConvention : IUserTypeConvention
        {
            public void Accept(IAcceptanceCriteria<IPropertyInspector> criteria) => criteria.Expect(x => IsJsonValue(x.Type.GetUnderlyingSystemType()));

            public void Apply(IPropertyInstance instance)
            {
                Type type = instance.Type.GetUnderlyingSystemType();
                if (type.IsGenericType && type.GetGenericArguments()[0].IsInterface)
                    instance.CustomType("Serializable");
                else
                    instance.CustomType(typeof(JsonType<>).MakeGenericType(type));
            }

            private static bool IsJsonValue(Type type) =>
                type == typeof(PointF) || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && !IsEntity(type.GetGenericArguments()[0]));
        }

        /// <summary>
        /// Free text and JSON strings (remarks, comments, descriptions, ...Json) have no bound, so
        /// they are text blobs rather than the default 255 characters.
        /// </summary>
        private class TextConvention : IPropertyConvention, IPropertyConventionAcceptance
        {
            private static readonly string[] Unbounded = { "Remark", "Comment", "Description", "Json" };

            public void Accept(IAcceptanceCriteria<IPropertyInspector> criteria) =>
                criteria.Expect(x => x.Type.GetUnderlyingSystemType() == typeof(string) && Unbounded.Any(x.Name.EndsWith));

            public void Apply(IPropertyInstance instance) => instance.CustomType("StringClob");
        }

        /// <summary>
        /// Integer ids come from a generator; Guid ids are assigned where the entity sets its own
        /// (it has SetId), else they are generated as combs.
        /// </summary>
        private class IdConvention : IIdConvention
        {
            public void Apply(IIdentityInstance instance)
            {
                if (instance.Type != typeof(Guid))
                    instance.GeneratedBy.Native();
                else if (instance.EntityType.GetMethod("SetId") != null)
                    instance.GeneratedBy.Assigned();
                else
                    instance.GeneratedBy.GuidComb();
            }
        }
    }
}
