/*
 * Holds a component's messages and manages their condition flags: CalculateConditions asks each
 * message for its condition, ClearConditions resets them all to false, and disposal disposes any
 * messages that are IDisposable and drops the list. Every public member except Dispose throws
 * ObjectDisposedException once the instance is disposed.
 */
using System;
using System.Collections.Generic;

namespace ComponentBase
{
    public class Component : IDisposable
    {
        /// <summary>
        /// List of component messages.
        /// </summary>
        public List<Message> Messages = new List<Message>();

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value><c>true</c> if this instance is disposed; otherwise, <c>false</c>.</value>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Dispose the specified component.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Does its work only once, because a second call finds IsDisposed already set. Messages
        /// are cleaned up only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (Messages != null)
                    {
                        foreach (Message m in Messages)
                        {
                            if (m is IDisposable dispObject)
                            {
                                dispObject.Dispose();
                            }
                        }

                        Messages.Clear();
                        // The list is null from here on, which is why every other member checks
                        // IsDisposed first.
                        Messages = null;
                    }
                }

                IsDisposed = true;
            }
        }

        public virtual void InitComponent()
        {
            ThrowIfDisposed();
        }

        public void CalculateConditions()
        {
            ThrowIfDisposed();

            foreach (Message m in Messages)
            {
                m.Condition = m.CalculateCondition();
            }
        }

        /// <summary>
        /// Resets every message, so none of this component's pairs in the scheduler can fire until
        /// CalculateConditions runs again.
        /// </summary>
        public void ClearConditions()
        {
            ThrowIfDisposed();

            foreach (Message m in Messages)
            {
                m.Condition = false;
            }
        }

        private void ThrowIfDisposed()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}
