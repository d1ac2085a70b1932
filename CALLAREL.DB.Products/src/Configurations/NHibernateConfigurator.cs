using System.Reflection;
using FluentNHibernate;
using JALDATIX.Nhibernate.Configurations;
using NHibernate;
using NHibernate.Cfg;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.DB.Products.Configurations
{
    /// <summary>
    /// Maps the entities of the product database (brands, products, managers, product sources,
    /// editors, metadata) and creates or updates its schema when first used.
    /// </summary>
    public class NHibernateConfigurator : INhibernateConfigurator
    {
        private readonly Configuration configuration;
        private readonly Lazy<ISessionFactory> sessionFactory;

        public NHibernateConfigurator(string connectionString, IInterceptor interceptor)
        {
            // References typed by interface point at their entity class; EProduct's Brand hides
            // EProductBase.Brand, which already maps the column; an editor's brands are shared with
            // its product source and other editors, so they are a link table.
            var fluent = new ProductEntities().Configure(connectionString, typeof(EBrandBase), model => model
                .Override<EProductSource>(m => m.References(x => x.Manager).Class<EManager>())
                .Override<EEditor>(m =>
                {
                    m.References(x => x.ProductSource).Class<EProductSource>();
                    m.HasManyToMany(x => x.Brands);
                })
                .Override<EProduct>(m => m.IgnoreProperty(x => x.Brand)), interceptor);
            configuration = fluent.BuildConfiguration();
            sessionFactory = new Lazy<ISessionFactory>(configuration.BuildSessionFactory);
        }

        public ISessionFactory GetSessionFactory() => sessionFactory.Value;

        public Configuration GetConfiguration() => configuration;

        /// <summary>
        /// The product database's entities; brands and products of every kind share the table of
        /// their base class.
        /// </summary>
        private class ProductEntities : EntityAutomapping
        {
            private static readonly Type[] Entities = { typeof(EBrandBase), typeof(EProductBase), typeof(EManager), typeof(EProductSource), typeof(EEditor), typeof(Metadata) };

            public ProductEntities() : base(typeof(EBrandBase).Namespace, typeof(EBrandBase), typeof(EProductBase))
            {
            }

            public override bool ShouldMap(Type type) => base.ShouldMap(type) && Entities.Any(entity => entity.IsAssignableFrom(type));

            /// <summary>
            /// Auto-properties with a private setter (IsReadOnly, IsNew, Created, LastUpdated,
            /// NumberRecommendations...) count as unwritable to FluentNHibernate, so the base leaves
            /// them out; they are stored too, through their backing field.
            /// </summary>
            public override bool ShouldMap(Member member) =>
                base.ShouldMap(member) || (member.IsProperty && member.IsPublic && member.IsAutoProperty && ((PropertyInfo)member.MemberInfo).GetSetMethod(true) != null);
        }
    }
}
