using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Xunit;

namespace Tests.Returns
{
    [Collection("ConfigManager")]
    public class StatesTests
    {
        // A state named by its MCT code, installed and entitled, is added to the federal return as
        // a copy of its form set, and the state-added event goes out.
        [Fact]
        public void EntitledStateIsAddedToTheReturnByItsMctCode()
        {
            string formsetId = "S2023ZZ" + Guid.NewGuid().ToString("N").Substring(0, 4);
            var engine = new EngineDouble { ActiveTaxReturnProject = new TaxReturnProject { Id = "{RETURN}" }, ActiveRuntime = new TaxRuntime { Id = "runtime" } };
            engine.Templates.Add(new GroupTemplate { Id = formsetId, Title = "Zed State", AgencyScope = GroupTemplate.AgencyScopeType.StateReturn });
            engine.FormsetInfo["mct=ZZ:tpsFormsetId"] = formsetId;
            engine.Copies.Add(new GroupCopy { Address = "US1040PER", Template = new GroupTemplate { Id = "US1040PER" } });
            var state = new EntitlementItem { Name = ProductType.State.ToString() };
            state.AddAttribute("state", formsetId);
            EntitlementService.Instance.SetEntitlement(state);
            bool added = false;
            EventHandler onAdded = (s, e) => added = true;
            Ioc.Register<ITaxDataModelService>(engine);
            Ioc.Register<IStatesInterop>(new IntuitTaxInterop.States());
            Ioc.Register<IEntitlementService>(EntitlementService.Instance);
            ServiceMediator.EventMediator.Subscribe(TaxReturnStatesConsts.StateAddedToReturn, onAdded);
            try
            {
                using (new WntaConfig(new Dictionary<string, string>(), null, null, new Dictionary<string, string> { { "FreeStates", "0" } }))
                    Assert.True(TaxReturnStates.Instance.AddStateToReturnByMCTCode("ZZ"));

                Assert.Equal(new[] { "US1040PER", formsetId }, engine.Copies.Select(c => c.Template.Id));
                Assert.True(added);
            }
            finally
            {
                ServiceMediator.EventMediator.Unsubscribe(TaxReturnStatesConsts.StateAddedToReturn, onAdded);
                Ioc.Register<ITaxDataModelService>(null);
                Ioc.Register<IStatesInterop>(null);
            }
        }

        // An installed state that the edition includes free, and that is not yet entitled, is
        // added once the user agrees to use the free state: the state is granted and the engine
        // makes its copy in the return.
        [Fact]
        public void InstalledStateIsAddedWithTheFreeStateOfTheEdition()
        {
            string formsetId = "S2023YY" + Guid.NewGuid().ToString("N").Substring(0, 4);
            var engine = new EngineDouble { ActiveTaxReturnProject = new TaxReturnProject { Id = "{RETURN}" }, ActiveRuntime = new TaxRuntime { Id = "runtime" } };
            engine.Templates.Add(new GroupTemplate { Id = formsetId, Title = "Why State", AgencyScope = GroupTemplate.AgencyScopeType.StateIndividual });
            engine.Copies.Add(new GroupCopy { Address = "US1040PER", Template = new GroupTemplate { Id = "US1040PER" } });
            AlertEventArgs asked = null;
            CommandHandler alerts = (s, e) => { asked = (AlertEventArgs)e; asked.Result = DialogResult.Yes; return asked; };
            Ioc.Register<ITaxDataModelService>(engine);
            Ioc.Register<IStatesInterop>(new IntuitTaxInterop.States());
            Ioc.Register<IEntitlementService>(EntitlementService.Instance);
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alerts);
            try
            {
                using (new WntaConfig(new Dictionary<string, string>(), null, null, new Dictionary<string, string> { { "FreeStates", "1" } }))
                    Assert.True(TaxReturnStates.Instance.AddStateToReturnByFormsetId(formsetId));

                Assert.NotNull(asked);
                Assert.True(EntitlementService.Instance.IsStateEntitled(formsetId));
                Assert.Equal(new[] { "US1040PER", formsetId }, engine.Copies.Select(c => c.Template.Id));
            }
            finally
            {
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alerts);
                Ioc.Register<ITaxDataModelService>(null);
                Ioc.Register<IStatesInterop>(null);
            }
        }
    }
}
