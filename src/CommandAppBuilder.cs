/*
 * Builds a Spectre.Console.Cli command app whose commands and settings are resolved from an
 * Autofac container. CommandAppBuilder is used fluently: WithAutofacContainer sets the registrar
 * and WithStartup creates the startup, and both must be called before Build, because Build reads
 * both fields. AutofacTypeRegistrar gathers registrations in a ContainerBuilder. Its Build turns
 * them into a container, which AutofacTypeResolver wraps and later disposes.
 */
using System;
using Autofac;
using Spectre.Console.Cli;

namespace caltevia.velsatro.DataClient.CommandLine
{
    /// <summary>
    /// Builds the Spectre.Console.Cli app on the chosen type registrar, configured by the chosen
    /// startup.
    /// </summary>
    internal class CommandAppBuilder
    {
        private ITypeRegistrar _registrar;
        private StartupBase _startup;

        public CommandAppBuilder WithAutofacContainer()
        {
            _registrar = new AutofacTypeRegistrar();
            return this;
        }

        public CommandAppBuilder WithStartup<T>() where T : StartupBase, new()
        {
            _startup = new T();
            return this;
        }

        public CommandApp Build()
        {
            var app = new CommandApp(_registrar);
            // The startup gets the same registrar the app holds, so its service registrations go
            // into the same ContainerBuilder as the registrations for the commands.
            _startup.ConfigureServices(_registrar);
            app.Configure(c => _startup.ConfigureCommands(c));
            return app;
        }
    }

    /// <summary>
    /// Collects the registrations of Spectre.Console.Cli in an Autofac container builder.
    /// </summary>
    internal class AutofacTypeRegistrar : ITypeRegistrar
    {
        private readonly ContainerBuilder _builder = new();

        public void Register(Type service, Type implementation)
        {
            // Each call adds a new registration. When one service is registered more than once,
            // Autofac resolves the one registered last.
            _builder.RegisterType(implementation).As(service);
        }

        public void RegisterInstance(Type service, object implementation)
        {
            _builder.RegisterInstance(implementation).As(service);
        }

        public void RegisterLazy(Type service, Func<object> factory)
        {
            // The factory first runs on the first resolve. SingleInstance makes every later
            // resolve return that same object.
            _builder.Register(_ => factory()).As(service).SingleInstance();
        }

        public ITypeResolver Build()
        {
            return new AutofacTypeResolver(_builder.Build());
        }
    }

    internal class AutofacTypeResolver : ITypeResolver, IDisposable
    {
        private readonly IContainer _container;

        public AutofacTypeResolver(IContainer container)
        {
            _container = container;
        }

        public object Resolve(Type type)
        {
            // A null type or an unregistered type gives null instead of throwing.
            return type != null && _container.TryResolve(type, out var instance) ? instance : null;
        }

        public void Dispose()
        {
            // Disposing the Autofac container also disposes the disposable instances it created.
            _container.Dispose();
        }
    }
}
