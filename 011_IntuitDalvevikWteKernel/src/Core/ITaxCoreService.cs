/*
 * Bridge to the tax core. It exposes the core's data sources and forwards string callbacks with
 * their parameters. It starts EasyStep flows and passes result codes either as the enum or as a
 * string.
 */
namespace Intuit.Dalvevik.Wte.Kernel.Core
{
   using System;
   using System.Collections.Generic;
   using System.Diagnostics.CodeAnalysis;

   public interface ITaxCoreService
   {
      [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
      IEnumerable<Object> GetDataSources();

      String InvokeStringCallback(String action, ICollection<String> parameters);

      void EasyStepStartFlow(String flow);

      void SendEasyStepResultCode(EasyStepResultCodeType code);
      void SendEasyStepResultCodeString(String resultCode);
      /// <summary>
      /// CalcsStarted and CalcsCompleted form a pair, with the matching CalcsStartedEvent and
      /// CalcsCompletedEvent declared below.
      /// </summary>
      void CalcsStarted();
      void CalcsCompleted();

      event EventHandler<EasyStepStartFlowEventArgs> EasyStepStartFlowEvent;
      event EventHandler CalcsStartedEvent;
      event EventHandler CalcsCompletedEvent;
   }
}
