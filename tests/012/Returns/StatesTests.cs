using System.Collections.Generic;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Xunit;

namespace Tests.Returns
{
    [Collection("ConfigManager")]
    public class StatesTests
    {
        // Test double of the engine's list of the states the user named: none.
        private class NoStatesNamed : IStatesInterop
        {
            public List<StateInfo> UserSpecifiedStates { get { return new List<StateInfo>(); } }
        }

        // An installed state that the edition includes free is added once the user agrees to use
        // the free state: the state is granted and the engine makes its copy in the return.
        [Fact]
        public void InstalledStateIsAddedWithTheFreeStateOfTheEdition()
        {
            var engine = new EngineDouble { ActiveTaxReturnProject = new TaxReturnProject { Id = "{RETURN-1}" }, ActiveRuntime = new TaxRuntime { Id = "runtime" } };
            var federal = new GroupTemplate { Id = "F2023", Title = "Federal", AgencyScope = GroupTemplate.AgencyScopeType.Federal };
            engine.Templates.Add(federal);
            engine.Templates.Add(new GroupTemplate { Id = "S2023AZI", Title = "Arizona", AgencyScope = GroupTemplate.AgencyScopeType.StateIndividual });
            engine.Copies.Add(new GroupCopy { Address = "F2023", Template = federal });
            var previousEngine = Ioc.TryResolve<ITaxDataModelService>();
            var previousStates = Ioc.TryResolve<IStatesInterop>();
            var previousEntitlement = Ioc.TryResolve<IEntitlementService>();
            AlertEventArgs asked = null;
            CommandHandler alerts = (s, e) => { asked = (AlertEventArgs)e; asked.Result = DialogResult.Yes; return asked; };
            using (new WntaConfig(new Dictionary<string, string>(), entitlement: new Dictionary<string, string> { { "FreeStates", "1" } }))
            {
                Ioc.Register<ITaxDataModelService>(engine);
                Ioc.Register<IStatesInterop>(new NoStatesNamed());
                Ioc.Register<IEntitlementService>(EntitlementService.Instance);
                ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alerts);
                try
                {
                    Assert.True(TaxReturnStates.Instance.AddStateToReturnByFormsetId("S2023AZI"));
                    Assert.NotNull(asked);
                    Assert.True(EntitlementService.Instance.IsStateEntitled("S2023AZI"));
                    Assert.Equal("S2023AZI", engine.Copies[1].Template.Id);
                }
                finally
                {
                    ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alerts);
                    Ioc.Register(previousEngine);
                    Ioc.Register(previousStates);
                    Ioc.Register(previousEntitlement);
                }
            }
        }
    }
}
