// Stand-in for MvvmCross (core): the requests a presenter is asked to show.
using System;
using System.Collections.Generic;

namespace MvvmCross.ViewModels
{
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest() { }

        public MvxViewModelRequest(Type viewModelType, IMvxBundle presentationBundle = null)
        {
            ViewModelType = viewModelType;
            if (presentationBundle != null)
                PresentationValues = new Dictionary<string, string>(presentationBundle.Data);
        }

        public Type ViewModelType { get; set; }

        /// <summary>Extra values for the presenter.</summary>
        public IDictionary<string, string> PresentationValues { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>Asks to show a view model that navigation has already created, prepared and initialised.</summary>
    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance, IMvxBundle presentationBundle = null)
            : base(viewModelInstance?.GetType() ?? throw new ArgumentNullException(nameof(viewModelInstance)), presentationBundle)
        {
            ViewModelInstance = viewModelInstance;
        }

        public IMvxViewModel ViewModelInstance { get; set; }
    }
}
