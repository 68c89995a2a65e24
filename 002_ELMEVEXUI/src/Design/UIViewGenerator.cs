using System;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.Views;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.Utils;
using ViewModelsUIPageModel = ELMEVEX.UI.Design.ViewModels.UIPageModel;

namespace ELMEVEX.UI.Design
{
    /// <summary>
    /// Generator wizualizacji. Udostępnia procedury tworzenia widoków na podstawie dostarczonych informacji.
    /// </summary>
    public class UIViewGenerator
    {
        /// <summary>
        /// Domyślny dostawca informacji o modelu.
        /// </summary>
        private IUIModelDescriptorProvider _modelDescriptorProvider = new UIModelDescriptorProvider();

        /// <summary>
        /// Obiekt do tworzenia modelu.
        /// </summary>
        private UIModelResolver _modelResolver = new UIModelResolver();

        /// <summary>
        /// Obiekt do tworzenia modelu wizualizacji.
        /// </summary>
        private UIViewModelResolver _viewModelResolver = new UIViewModelResolver();

        /// <summary>
        /// Obiekt do tworzenia widoku.
        /// </summary>
        private UIViewResolver _viewResolver = new UIViewResolver();

        /// <summary>
        /// Domyślny menadżer kontrolek.
        /// </summary>
        private IControlManager _controlManager = ELMEVEX.UI.Forms.Controls.ControlManager.Default;

        /// <summary>
        /// Udostępnia lub ustawia dostawce informacji o modelu.
        /// </summary>
        public IUIModelDescriptorProvider ModelDescriptorProvider
        {
            get { return _modelDescriptorProvider; }
            set
            {
                // Every resolver and manager setter rejects null, so the pipeline never meets a
                // missing stage.
                Guard.ArgumentNotNull(value, "value");
                _modelDescriptorProvider = value;
            }
        }

        /// <summary>
        /// Udostępnia lub ustawia obiekt do tworzenia modelu.
        /// </summary>
        public UIModelResolver ModelResolver
        {
            get { return _modelResolver; }
            set
            {
                Guard.ArgumentNotNull(value, "value");
                _modelResolver = value;
            }
        }

        /// <summary>
        /// Udostępnia lub ustawia obiekt do tworzenia modelu wizualizacji.
        /// </summary>
        public UIViewModelResolver ViewModelResolver
        {
            get { return _viewModelResolver; }
            set
            {
                Guard.ArgumentNotNull(value, "value");
                _viewModelResolver = value;
            }
        }

        /// <summary>
        /// Udostępnia lub ustawia obiekt do tworzenia widoku.
        /// </summary>
        public UIViewResolver ViewResolver
        {
            get { return _viewResolver; }
            set
            {
                Guard.ArgumentNotNull(value, "value");
                _viewResolver = value;
            }
        }

        /// <summary>
        /// Obiekt do tworzenia kontrolki.
        /// </summary>
        public IControlManager ControlManager
        {
            get { return _controlManager; }
            set
            {
                Guard.ArgumentNotNull(value, "value");
                _controlManager = value;
            }
        }

        /// <summary>
        /// Czas, przez jaki obiekt <see cref="ELMEVEX.UI.Design.UIViewGenerator" /> tworzył <see cref="ELMEVEX.UI.Design.ViewModels.UIPageModel" />.
        /// </summary>
        public static TimeSpan ViewModelCreationTime = TimeSpan.Zero;

        /// <summary>
        /// Utwórz widok.
        /// </summary>
        /// <param name="modelDescriptor">Informacja o modelu wizualizacji.</param>
        /// <param name="settings">Dodatkowe ustawienia konstruktora widoku.</param>
        /// <returns>Utworzony widok.</returns>
        public virtual UIView CreateView(UIModelDescriptor modelDescriptor, UIViewBuilderSettings settings)
        {
            return CreateView(modelDescriptor, settings, null, null);
        }

        /// <summary>
        /// Utwórz widok dla podanej informacji o modelu wizualizacji.
        /// </summary>
        /// <param name="modelDescriptor">Informacja o modelu wizualizacji.</param>
        /// <param name="settings">Dodatkowe ustawienia konstruktora widoku.</param>
        /// <param name="parent">Obiekt właściciela (widok).</param>
        /// <param name="sectionPath">Ścieżka dostępu do sekcji modelu od miejsca, w którym wykorzystuje się model.</param>
        /// <returns>Utworzony widok dla podanej informacji o modelu wizualizacji.</returns>
        public virtual UIView CreateView(UIModelDescriptor modelDescriptor, UIViewBuilderSettings settings, UIView parent, string sectionPath)
        {
            Guard.ArgumentNotNull(modelDescriptor, "modelDescriptor");

            // Each stage is timed on its own wall clock: the start time is reset after each stage,
            // so model, view-model and view times do not overlap.
            DateTime start = DateTime.UtcNow;

            UIModel model = CreateModelCore(modelDescriptor);

            TimeSpan modelTime = DateTime.UtcNow - start;
            start = DateTime.UtcNow;

            ViewModelsUIPageModel viewModel = CreateViewModelCore(model);

            TimeSpan viewModelTime = DateTime.UtcNow - start;
            start = DateTime.UtcNow;

            var view = new UIView(modelDescriptor, parent, sectionPath);

            // The builder is created before the content and finished only after the content is
            // assigned; the view timing includes Finish.
            IUIViewBuilder context = view.CreateBuilder(this, settings);
            view.Content = CreateViewCore(context, viewModel);
            context.Finish();

            TimeSpan viewTime = DateTime.UtcNow - start;

            view.ModelGenerationTime = modelTime;
            view.ViewModelGenerationTime = viewModelTime;
            view.ViewGenerationTime = viewTime;

            return view;
        }

        /// <summary>
        /// Utwórz model dla wskazanej informacji o nim.
        /// </summary>
        /// <param name="modelDescriptor">Informacja o modelu.</param>
        /// <returns>Utworzony model.</returns>
        protected virtual UIModel CreateModelCore(UIModelDescriptor modelDescriptor)
        {
            return ModelResolver.CreateModel(modelDescriptor);
        }

        /// <summary>
        /// Utwórz model widoku dla podanego modelu.
        /// </summary>
        /// <param name="model">Obiekt modelu.</param>
        /// <returns>Utorzony model widoku.</returns>
        protected virtual ViewModelsUIPageModel CreateViewModelCore(UIModel model)
        {
            return ViewModelResolver.CreatePageModel(model);
        }

        /// <summary>
        /// Utwórz wizualizację dla podanego modelu wizualizacji.
        /// </summary>
        /// <param name="context">Kontekst wizualizacji.</param>
        /// <param name="model">Model wizualizacji.</param>
        /// <returns>Obiekt wizualizacji.</returns>
        protected virtual object CreateViewCore(IUIViewBuilder context, ViewModelsUIPageModel model)
        {
            return ViewResolver.CreateView(context, model);
        }
    }
}
