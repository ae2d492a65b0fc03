/*
 * Backs a category list screen. The constructor creates a category service and starts an async
 * load that shows a loading dialog, fills the list from the result's data and raises
 * PropertyChanged so bound views refresh. Choosing a category pushes a page for it and at once
 * clears the selection, so the same item can be chosen again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace MeldeTia
{
    public class VM_Categories : INotifyPropertyChanged
    {
        #region Variables

        INavigation Navigation;
        readonly ICategoryServices _catServices;
        List<Category> source_ListCategories;

        #endregion

        #region Propiedad

        #region SourceListCategories

        public const string Source_ListCategoriesPropertyName = "Source_ListCategories";
        public List<Category> Source_ListCategories
        {
            set
            {
                source_ListCategories = value;
            }
            get
            {
                return source_ListCategories;
            }
        }

        #endregion

        #region Seleccion Categoria
        Category selectedCategory;
        public const string SelectedCategoryPropertyName = "SelectedCategory";
        /// <summary>
        /// For a non-null value the setter pushes Page_CategServices without awaiting it, then
        /// resets the field, so the getter returns null after any set.
        /// </summary>
        public Category SelectedCategory
        {
            set
            {
                selectedCategory = value;

                if (selectedCategory != null)
                {
                    _ = Navigation.PushAsync(new Page_CategServices(selectedCategory));
                }

                selectedCategory = null;
            }
            get
            {
                return selectedCategory;
            }
        }
        #endregion


        #region INotifyChanged implemantion

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            var changed = PropertyChanged;

            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #endregion

        #region MainVm

        public VM_Categories(INavigation navigation)
        {
            // The service must exist before Start_LoadDefault runs, because that method calls it
            // before its first await.
            _catServices = new CategoryServices();
            Navigation = navigation;
            Start_LoadDefault();
        }
        #endregion

        #region Metodos
        /// <summary>
        /// The constructor returns while this load is pending, so the list stays null until the
        /// service answers.
        /// </summary>
        async void Start_LoadDefault()
        {
            try
            {
                Look.Dialogs.ShowLoading();

                var outSideResult = await _catServices.GetCategories();

                source_ListCategories = outSideResult.data;
                // The field is assigned and the event raised here because the public setter raises
                // no notification.
                OnPropertyChanged(Source_ListCategoriesPropertyName);

                Look.Dialogs.HideLoading();
            }

            catch (Exception e)
            {
                // On failure the dialog is hidden and the message goes to debug output; the list
                // keeps its previous value.
                Look.Dialogs.HideLoading();
                System.Diagnostics.Debug.WriteLine("Error VM_Categories, Metodo Start_LoadDefault:" + e.Message);
            }
        }

        async System.Threading.Tasks.Task ExecuteCommandVerifyUser()
        {
            try
            {
            }

            catch (Exception e)
            {
                await Look.Dialogs.AlertAsync("Exception", e.Message);
            }
        }


        #endregion
    }
}
