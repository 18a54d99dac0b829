/*
 * Runs delegates on the synchronization context captured when the Dispatcher was constructed.
 * Invoke and BeginInvoke both wrap the delegate and its arguments in an InvokeState and post it
 * through the shared AsyncOperation, where ProcessDispatch runs it. Invoke blocks on a
 * ManualResetEvent until the result or error is stored; BeginInvoke returns at once.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;

namespace Gallefen.Apps 
{ 
  public class Dispatcher
  {
    private AsyncOperation op;

    public Dispatcher()
    {
      // CreateOperation captures the current SynchronizationContext, so the constructing thread
      // decides where posted delegates run.
      op = AsyncOperationManager.CreateOperation(null);
    }

    #region Invoke
    public Object Invoke(Delegate method, params object[] args)
    {
      InvokeState invokeHelper = new InvokeState { Method = method, Args = args, DoneSignal = new System.Threading.ManualResetEvent(false) };
      op.Post(new SendOrPostCallback(ProcessDispatch), invokeHelper);
      invokeHelper.DoneSignal.WaitOne();
      invokeHelper.DoneSignal.Close();
      if (invokeHelper.Error != null) { throw invokeHelper.Error; }
      return invokeHelper.Result;
    }

    public void BeginInvoke(Delegate method, params object[] args)
    {
      InvokeState invokeHelper = new InvokeState { Method = method, Args = args };
      op.Post(new SendOrPostCallback(ProcessDispatch), invokeHelper);
    }

    private static void ProcessDispatch(Object state)
    {
      InvokeState invokeHelper = (InvokeState)state;
      try { invokeHelper.Result = invokeHelper.Method.DynamicInvoke(invokeHelper.Args); }
      catch (TargetInvocationException tie) { invokeHelper.Error = tie.InnerException; }
      catch (Exception ex) { invokeHelper.Error = ex; }
      // Only Invoke supplies a DoneSignal; for BeginInvoke nobody reads Error, so it is rethrown
      // on the dispatching context instead.
      if (invokeHelper.DoneSignal != null) invokeHelper.DoneSignal.Set();
      else if (invokeHelper.Error != null) throw invokeHelper.Error;
    }

    private class InvokeState
    {
      public Delegate Method;
      public Object[] Args;
      public Object Result;
      public Exception Error;
      public System.Threading.ManualResetEvent DoneSignal;
    }
    #endregion
  }
}
