// Stand-in for MvvmCross (core): MvxViewPresenter, a presenter base that dispatches presentation hints.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    public abstract class MvxViewPresenter : IMvxViewPresenter
    {
        private readonly Dictionary<Type, Func<MvxPresentationHint, Task<bool>>> _hintHandlers
            = new Dictionary<Type, Func<MvxPresentationHint, Task<bool>>>();

        public abstract Task<bool> Show(MvxViewModelRequest request);
        public abstract Task<bool> Close(IMvxViewModel viewModel);

        public void AddPresentationHintHandler<THint>(Func<THint, Task<bool>> action) where THint : MvxPresentationHint
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            _hintHandlers[typeof(THint)] = hint => action((THint)hint);
        }

        /// <summary>Runs the handler for the hint's type, or for its nearest base type; false when there is none.</summary>
        public virtual Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            if (hint == null) throw new ArgumentNullException(nameof(hint));
            for (var type = hint.GetType(); type != null; type = type.BaseType)
                if (_hintHandlers.TryGetValue(type, out var handler))
                    return handler(hint);
            return Task.FromResult(false);
        }
    }
}
