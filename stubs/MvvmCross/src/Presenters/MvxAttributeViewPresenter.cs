// Stand-in for MvvmCross (core): MvxAttributeViewPresenter, a presenter that shows and closes by the view's presentation attribute.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Exceptions;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Presenters
{
    /// <summary>The show and close actions registered for one presentation attribute type.</summary>
    public class MvxPresentationAttributeAction
    {
        public Func<Type, IMvxPresentationAttribute, MvxViewModelRequest, Task<bool>> ShowAction { get; set; }
        public Func<IMvxViewModel, IMvxPresentationAttribute, Task<bool>> CloseAction { get; set; }
    }

    public static class MvxPresentationAttributeActionExtensions
    {
        /// <summary>Registers the actions run for views carrying a TMvxPresentationAttribute.</summary>
        public static void Register<TMvxPresentationAttribute>(
            this IDictionary<Type, MvxPresentationAttributeAction> attributeTypesToActions,
            Func<Type, TMvxPresentationAttribute, MvxViewModelRequest, Task<bool>> showAction,
            Func<IMvxViewModel, TMvxPresentationAttribute, Task<bool>> closeAction)
            where TMvxPresentationAttribute : class, IMvxPresentationAttribute
        {
            attributeTypesToActions[typeof(TMvxPresentationAttribute)] = new MvxPresentationAttributeAction
            {
                ShowAction = (viewType, attribute, request) => showAction(viewType, (TMvxPresentationAttribute)attribute, request),
                CloseAction = (viewModel, attribute) => closeAction(viewModel, (TMvxPresentationAttribute)attribute),
            };
        }
    }

    /// <summary>
    /// Finds the view of the request's view model (IMvxViewsContainer), takes the presentation
    /// attribute on the view class (or CreatePresentationAttribute's default) and runs the action
    /// registered for that attribute's type (or its nearest base type) in RegisterAttributeTypes.
    /// </summary>
    public abstract class MvxAttributeViewPresenter : MvxViewPresenter
    {
        private IDictionary<Type, MvxPresentationAttributeAction> _attributeTypesToActions;
        private IMvxViewsContainer _viewsContainer;

        /// <summary>Filled by RegisterAttributeTypes on first use.</summary>
        public IDictionary<Type, MvxPresentationAttributeAction> AttributeTypesToActionsDictionary
        {
            get
            {
                if (_attributeTypesToActions == null)
                {
                    _attributeTypesToActions = new Dictionary<Type, MvxPresentationAttributeAction>();
                    RegisterAttributeTypes();
                }
                return _attributeTypesToActions;
            }
        }

        /// <summary>By default the IMvxViewsContainer registered in the IoC container.</summary>
        public IMvxViewsContainer ViewsContainer
        {
            get => _viewsContainer ?? (_viewsContainer = Mvx.IoCProvider.Resolve<IMvxViewsContainer>());
            set => _viewsContainer = value;
        }

        public abstract void RegisterAttributeTypes();

        /// <summary>The attribute used for a view class that carries none.</summary>
        public abstract MvxBasePresentationAttribute CreatePresentationAttribute(Type viewModelType, Type viewType);

        public virtual MvxBasePresentationAttribute GetPresentationAttribute(MvxViewModelRequest request)
        {
            var viewType = ViewsContainer.GetViewType(request.ViewModelType);
            var attribute = viewType.GetCustomAttributes(typeof(MvxBasePresentationAttribute), true)
                                .OfType<MvxBasePresentationAttribute>().FirstOrDefault()
                            ?? CreatePresentationAttribute(request.ViewModelType, viewType);
            if (attribute == null)
                throw new MvxException($"No presentation attribute for {viewType.FullName}");
            attribute.ViewType = attribute.ViewType ?? viewType;
            attribute.ViewModelType = attribute.ViewModelType ?? request.ViewModelType;
            return attribute;
        }

        public override Task<bool> Show(MvxViewModelRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            var attribute = GetPresentationAttribute(request);
            return GetPresentationAttributeAction(attribute).ShowAction(attribute.ViewType, attribute, request);
        }

        public override Task<bool> Close(IMvxViewModel viewModel)
        {
            if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));
            var attribute = GetPresentationAttribute(new MvxViewModelInstanceRequest(viewModel));
            return GetPresentationAttributeAction(attribute).CloseAction(viewModel, attribute);
        }

        protected MvxPresentationAttributeAction GetPresentationAttributeAction(IMvxPresentationAttribute attribute)
        {
            for (var type = attribute.GetType(); type != null; type = type.BaseType)
                if (AttributeTypesToActionsDictionary.TryGetValue(type, out var action))
                    return action;
            throw new MvxException($"No show/close actions registered for {attribute.GetType().FullName}");
        }
    }
}
