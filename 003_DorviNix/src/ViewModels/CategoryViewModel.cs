/*
 * Shows the subcategories of one category and opens the auction search view when one is chosen. On
 * a new navigation, OnNavigatedTo reads a category list and a title from the navigation
 * parameters. When there is no context, it reuses the values that Restore put back. GetData then
 * rebuilds the Titles and SubCategories the page binds to. Selecting a subcategory runs a command
 * that packs its id and name into a CategoryToSearchViewParam and navigates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LanroVik.ViewModels;
using System.Collections.ObjectModel;
using TMSDK.TmClient;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using System.ComponentModel;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// Bindable holder for the page heading.
    /// </summary>
    public class Title : INotifyPropertyChanged

        
    {
        private string subTitle;
   
        public string SubTitle
        {
            get
            {
                return subTitle;
            }
            set
            {
                // A null value is ignored, so the heading cannot be cleared, and no event fires.
                // Setting the same text again still raises PropertyChanged.
                if (value != null)
                {
                    subTitle = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("SubTitle"));
                }
           }

        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        #endregion
    }
    public class CategoryViewModel : TMViewModelBase
    {
        private ObservableCollection<SubTitle> subCategories;
        public ObservableCollection<SubTitle> SubCategories
        {
            get
            {
                return subCategories;
            }
            set
            {
                if (value != subCategories)
                {
                    subCategories = value;
                    this.RaisePropertyChanged("SubCategories");
                }
            }
        }

        /// <summary>
        /// The command discards its parameter and the handler reads SelectedItem instead, so the
        /// SelectedItem binding must have updated before the command runs.
        /// </summary>
        public IActionCommand SubCategoryListBoxSelectionChanged { get; private set; }
        

        private object selectedItem;

        public object SelectedItem { get{
            return selectedItem;
        }
        set{
            if (selectedItem != value) {
                selectedItem = value;
                this.RaisePropertyChanged("SelectedItem");
            };
        } }

        private Title titles;

        public Title Titles
        {
            get
            {
                return titles;
            }
            set
            {
                if (value != titles)
                {
                    titles = value;
                    this.RaisePropertyChanged("Titles");
                }
            }
        }

        /// <summary>
        /// Heading text kept for tombstoning; it starts empty so Save has a value before any
        /// navigation.
        /// </summary>
        private string title="";
         
        public CategoryViewModel()
        {
            SubCategoryListBoxSelectionChanged = new ActionCommand<object>((o)=>
                CategoryPage_SelelctionChanged());
        }

        private void CategoryPage_SelelctionChanged(){
            // Nothing happens when no selection is set, which is also the state right after the
            // reset below.
            if (SelectedItem != null)
            {
                SubTitle subTitle = SelectedItem as SubTitle;

                CategoryToSearchViewParam _param_category_to_search_view = new CategoryToSearchViewParam()
                {
                    CateId = subTitle.ClassID,
                    CateName = subTitle.Name
                };

                // The search view receives its parameter under the key
                // param_category_to_search_view.
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("param_category_to_search_view", _param_category_to_search_view);

                //置空
                SelectedItem = null;

                // SelectedItem was cleared just before this call, so returning and picking the
                // same subcategory counts as a new selection.
                TryGoToTargetPage("AuctionSearchView", dic, false, false);

            }
        }
        /// <summary>
        /// Source list kept so Save can tombstone it; GetData copies from it rather than binding to
        /// it.
        /// </summary>
        private List<SubTitle> category;
        public override void  OnNavigatedTo(LanroVik.Navigation.TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext){
            base.OnNavigatedTo(context, mode, navigationContext);

            // A null context means there are no navigation parameters, so the fields filled by
            // Restore are used instead.
            if (context != null)
            {
                // Only a new navigation with a category key loads data; a back navigation with a
                // context keeps the collections already built. The title is read under the
                // subTitle key, which must be present alongside category.
                if (mode == System.Windows.Navigation.NavigationMode.New && context.Parameters != null)
                {
                    var states = context.Parameters;
                    if (states.ContainsKey("category"))
                    {
                         category = states["category"] as List<SubTitle>;
                         title = states["subTitle"].ToString();
                        GetData(category,title);
                        }
                }
            } else
                GetData(category,title);
        }

        /// <summary>
        /// Replaces Titles and SubCategories with new objects on every call. Each SubTitle is
        /// copied, so the source list is left untouched.
        /// </summary>
        private void GetData(List<SubTitle> category, string subTitle)
        {
            Titles = new Title();
            Titles.SubTitle = subTitle;
            SubCategories = new ObservableCollection<SubTitle>();
            int count = 1;
            foreach (var item in category)
            {
                var subT  = new SubTitle();
                subT.ClassID = item.ClassID;
                subT.ImageName = item.ImageName;
                subT.Name = item.Name;
                subT.PicUrl = item.PicUrl;
                // count starts at 1, so it equals category.Count only for the last item, which
                // gets the larger bottom margin. With three items the margins are 50, 50, then 74;
                // a single item gets 74.
                if (count == category.Count)
                {
                    subT.ItemMargin = "0,0,0,74";
                }else
                {
                    subT.ItemMargin = "0,0,0,50";
                }
                count++;
                SubCategories.Add(subT);
            }
        }
        protected override void DataBind(string m)
        {
        }

        protected override void GetDataCompleted(string method)
        {
        }
        /// <summary>
        /// Stores the fields under tombstone_category and tombstone_title, the same keys Restore
        /// reads.
        /// </summary>
        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);
            LanroVik.Navigation.TBTombstoneHelper.SaveVaule(pageState, "tombstone_category", category);
            LanroVik.Navigation.TBTombstoneHelper.SaveVaule(pageState, "tombstone_title", title);
            
        }
        /// <summary>
        /// Only refills the fields; the collections are rebuilt when GetData runs from
        /// OnNavigatedTo.
        /// </summary>
        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            category = LanroVik.Navigation.TBTombstoneHelper.RestoreClassValue<List<SubTitle>>(pageState, "tombstone_category");
            title = LanroVik.Navigation.TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_title");
        }
    }
}
