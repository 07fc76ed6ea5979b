using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Start;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Entitlement;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Xunit;

namespace Tests.Returns
{
    [Collection("ConfigManager")]
    public class StatesTests
    {
        public StatesTests()
        {
            Bootstrap.Start(AppDomain.CurrentDomain.BaseDirectory);
            // A new return: the federal form set alone.
            ServiceMediator.CommandMediator.Publish(ServiceCommands.CloseCurrentTaxReturn, this, EventArgs.Empty);
        }

        private static IEnumerable<string> FormsetsOfTheReturn()
        {
            ITaxDataModelService engine = Ioc.Resolve<ITaxDataModelService>();
            return engine.EnumerateGroupCopies(new EnumerateGroupCopiesContext(engine.ActiveTaxReturnProject)).Select(c => c.Template.Id);
        }

        // States named by their MCT and postal codes, once entitled, are added to the return as
        // copies of their form sets, and the state-added event goes out for each; a code the
        // engine doesn't know adds nothing.
        [Fact]
        public void EntitledStatesAreAddedByTheirCodesAndAnUnknownCodeIsRefused()
        {
            foreach (string formsetId in new[] { "S2023ZCA", "S2023ZNY" })
            {
                var state = new EntitlementItem { Name = ProductType.State.ToString() };
                state.AddAttribute("state", formsetId);
                EntitlementService.Instance.SetEntitlement(state);
            }

            int added = 0;
            EventHandler onAdded = (s, e) => added++;
            ServiceMediator.EventMediator.Subscribe(TaxReturnStatesConsts.StateAddedToReturn, onAdded);
            try
            {
                Assert.False(TaxReturnStates.Instance.AddStateToReturnByMCTCode("ZZ"));
                Assert.True(TaxReturnStates.Instance.AddStateToReturnByMCTCode("CA"));
                Assert.True(TaxReturnStates.Instance.AddStateToReturnByPostalCode("NY"));

                Assert.Equal(new[] { "S2023US1040PER", "S2023ZCA", "S2023ZNY" }, FormsetsOfTheReturn());
                Assert.Equal(new[] { "California", "New York" }, TaxReturnStates.Instance.PartOfReturnStates.Select(s => s.DisplayName));
                Assert.Equal(2, added);
                var lookup = new EntitlementEventArgs();
                lookup.StateMapList.Add(new KeyValueMap("mct", "NY", "abbreviation"));
                ServiceMediator.CommandMediator.Publish("Intuit.Dalvevik.Wte.Service.Entitlement.IEntitlementServiceGetMapValue", this, lookup);
                Assert.Equal("NY", lookup.StateMapList[0].TargetKeyValue);
            }
            finally
            {
                ServiceMediator.EventMediator.Unsubscribe(TaxReturnStatesConsts.StateAddedToReturn, onAdded);
            }
        }

        // A state that the edition includes free, and that is not yet entitled, is added once the
        // user agrees to use the free state: the state is granted and the engine makes its copy in
        // the return.
        [Fact]
        public void InstalledStateIsAddedWithTheFreeStateOfTheEdition()
        {
            AlertEventArgs asked = null;
            CommandHandler alerts = (s, e) => { asked = (AlertEventArgs)e; asked.Result = DialogResult.Yes; return asked; };
            ServiceMediator.CommandMediator.Subscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alerts);
            try
            {
                using (new WntaConfig(new Dictionary<string, string>(), null, null, new Dictionary<string, string> { { "FreeStates", "1" } }))
                    Assert.True(TaxReturnStates.Instance.AddStateToReturnByPostalCode("IL"));

                Assert.NotNull(asked);
                Assert.True(EntitlementService.Instance.IsStateEntitled("S2023ZIL"));
                Assert.Equal(new[] { "S2023US1040PER", "S2023ZIL" }, FormsetsOfTheReturn());
            }
            finally
            {
                ServiceMediator.CommandMediator.Unsubscribe("Intuit.Dalvevik.Wte.Kernel.ServiceCommands.AlertPrompt", alerts);
            }
        }
    }
}
