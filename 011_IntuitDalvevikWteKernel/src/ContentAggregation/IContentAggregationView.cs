/*
 * Display-side contract. A whole CavView arrives through Display, and narrower updates arrive for
 * one control or one value. The view raises Action and SetValue events when the user acts.
 */
namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation
{
    using System;
    using Intuit.Dalvevik.Wte.Kernel.ContentAggregation.Data;

    public interface IContentAggregationView
    {
        void UpdateControl(ControlContext controlContext, CavControl cavControl);

        void UpdateValue(ValueContext valueContext, String value);

        void Display(CavView cavView);

        void RefreshDisplay();

        event EventHandler<ActionEventArgs> Action;

        event EventHandler<SetValueEventArgs> SetValue;

        void SetStyleSheet(String fileName);
    }
}
