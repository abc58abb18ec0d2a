/*
 * Runs components as a message-passing loop. AddComponent pairs each input message with every
 * output message of other components whose BaseData has the same runtime type. ProcessMessages
 * picks a pair whose conditions are both set and hands the data over synchronously under obj. It
 * then runs both sides' Work on the thread pool and recomputes each component's conditions when
 * its Work ends. InitAll only initialises components that are registered before Start calls it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NLog;

namespace ComponentsLightning;

public class Scheduler
{
    private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

    private readonly List<InputMessage> inputMessages;
    private readonly List<OutputMessage> outputMessages;
    private readonly List<SameMessages> messagesQueue;
    private readonly List<Component> components;
    /// <summary>
    /// Number of queued Work items still running: it grows by 2 for each dispatched pair and drops
    /// by 1 as each item finishes.
    /// </summary>
    private int executingProc;
    private readonly object obj;

    /// <summary>
    /// Start's loop checks this before each step, so setting it to true stops the loop after the
    /// current step.
    /// </summary>
    public bool Closing;

    public Scheduler()
    {
        inputMessages = new List<InputMessage>();
        outputMessages = new List<OutputMessage>();
        messagesQueue = new List<SameMessages>();
        components = [];
        executingProc = 0;
        obj = new object();
        Closing = false;
    }

    public void AddComponent(Component component)
    {
        components.Add(component);
        foreach (Message currentMessage in component.messages)
        {
            // Pairs are made from both sides, so registration order doesn't matter: an input added
            // later still finds earlier outputs, and the reverse. Two messages of the same
            // component are never paired.
            switch (currentMessage)
            {
                case InputMessage message1:
                {
                    inputMessages.Add(message1);
                    foreach (OutputMessage message2 in outputMessages)
                    {
                        if ((message2.component == component) || (message2.BaseData.GetType() != message1.BaseData.GetType()))
                        {
                            continue;
                        }

                        SameMessages sameMessages = new SameMessages(message1, message2);
                        messagesQueue.Add(sameMessages);
                    }

                    break;
                }
                case OutputMessage message:
                {
                    outputMessages.Add(message);
                    foreach (InputMessage input in inputMessages)
                    {
                        if ((input.component == component) || (input.BaseData.GetType() != message.BaseData.GetType()))
                        {
                            continue;
                        }

                        SameMessages sameMessages = new SameMessages(input, message);
                        messagesQueue.Add(sameMessages);
                    }

                    break;
                }
            }
        }
    }

    public void InitAll()
    {
        foreach (Component component in components)
        {
            component.Init();
            component.CalculateConditions();
        }
    }

    public bool ProcessMessages()
    {
        SameMessages discharged = null;
        bool result;
        lock (obj)
        {
            int work = 0;
            // Linear scan for the first pair whose input and output conditions are both true; work
            // ends equal to Count when no pair is ready.
            while (work < messagesQueue.Count && (!messagesQueue[work].input.condition || !messagesQueue[work].output.condition))
            {
                work++;
            }
            if (work < messagesQueue.Count)
            {
                discharged = messagesQueue[work];
                // Write, Copy and Read run under the lock in this order, so the input holds the
                // output's data before either Work starts. An exception here leaves the lock,
                // skips the dispatch and ends Start's loop through its catch.
                discharged.output.Write();
                discharged.input.BaseData.Copy(discharged.output.BaseData);
                discharged.input.Read();
                // Clearing both components' flags keeps them out of further pairs until their Work
                // finishes and CalculateConditions runs again.
                discharged.input.component.ClearConditions();
                discharged.output.component.ClearConditions();
                // Moving the fired pair to the end lets other ready pairs go first on the next
                // scan: with queue [A,B,C], firing A gives [B,C,A].
                messagesQueue.Remove(discharged);
                messagesQueue.Add(discharged);
            }
            if (discharged != null)
            {
                executingProc += 2;
            }
            // True while a pair fired or Work is still outstanding; false only when nothing is
            // ready and nothing is running, which ends Start.
            result = discharged != null || executingProc > 0;
        }
        if (discharged != null)
        {
            // Each side's Work runs on its own pool thread, and exceptions are logged so that the
            // counter is still decremented.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    discharged.output.Work();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }

                lock (obj)
                {
                    try
                    {
                        discharged.output.component.CalculateConditions();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }

                    executingProc--;
                }
            });
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    discharged.input.Work();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }

                lock (obj)
                {
                    try
                    {
                        discharged.input.component.CalculateConditions();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }

                    executingProc--;
                }
            });
        }
        else
        {
            // Short pause so the scan does not spin while it waits for Work items to change
            // conditions.
            Thread.Sleep(1);
        }
        return result;
    }

    public void Start()
    {
        InitAll();
        try
        {
            while (!Closing && ProcessMessages()) {}
        }
        catch (Exception e)
        {
            Log.Error(e);
        }
    }
}
