/*
 * Gives subclasses one CompositeDisposable, Resources, whose contents are all disposed together
 * when Dispose runs.
 */
using System;
using System.Reactive.Disposables;

namespace Brarovo.Front.Api.TordeNo.DevTools
{
    public class DisposableImpl : IDisposable
    {
        protected readonly CompositeDisposable Resources = new CompositeDisposable();
        public virtual void Dispose()
        {
            Resources.Dispose();
        }
    }
}
