using JALDATIX.Nhibernate.Configurations;
using NHibernate;
using NHibernate.Cfg;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.DB.Configurations
{
    /// <summary>
    /// Maps the entities of the main database (customers, sessions and their takes, users,
    /// metadata) and creates or updates its schema when first used.
    /// </summary>
    public class NHibernateConfigurator : INhibernateConfigurator
    {
        private readonly Configuration configuration;
        private readonly Lazy<ISessionFactory> sessionFactory;

        public NHibernateConfigurator(string connectionString, IInterceptor interceptor)
        {
            var fluent = new MainEntities().Configure(connectionString, typeof(ESubject), model => model
                .Override<ETakeBase>(m => m.References(x => x.Session).Class<ESession>()), interceptor);
            configuration = fluent.BuildConfiguration();
            sessionFactory = new Lazy<ISessionFactory>(configuration.BuildSessionFactory);
        }

        public ISessionFactory GetSessionFactory() => sessionFactory.Value;

        public Configuration GetConfiguration() => configuration;

        /// <summary>
        /// The main database's entities; takes of every kind share the table of ETakeBase.
        /// </summary>
        private class MainEntities : EntityAutomapping
        {
            private static readonly Type[] Entities = { typeof(ESubject), typeof(ESession), typeof(ETakeBase), typeof(EUser), typeof(Metadata) };

            public MainEntities() : base(typeof(ESubject).Namespace, typeof(ETakeBase))
            {
            }

            public override bool ShouldMap(Type type) => base.ShouldMap(type) && Entities.Any(entity => entity.IsAssignableFrom(type));
        }
    }
}
