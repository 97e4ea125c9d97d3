using System.Collections.Generic; 
using System.Linq; 
using System.Windows;
using System.Windows.Controls; 
using DorviNix.MisaTo.Data;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.Controls;
using LanroVik.Core;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// View model for choosing a city as search location.
    /// </summary>
    public class SearchLocationChooseViewModel : TMViewModelBase
    {
        /// <summary>
        /// Gets or sets the cities to choose from.
        /// </summary>
        public CityData Cities { get; set; }


        /// <summary>
        /// Gets the selection changed command.
        /// </summary>
        /// <value>
        /// The selection changed command.
        /// </value>
        public IActionCommand<object> SelectionChangedCommand { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="SearchLocationChooseViewModel"/> class.
        /// </summary>
        public SearchLocationChooseViewModel()
        {
            // The city list is built once per view model.
            Cities = new CityData();

            SelectionChangedCommand = new ActionCommand<object>(SelectionChanged);
        }

        /// <summary>
        /// Selections the changed.
        /// </summary>
        /// <param name="o">The object.</param>
        private void SelectionChanged(object o)
        {
            // Acts only on a single added LongListSelectorItem that wraps a City; headers and
            // other items are ignored.
            if (o != null && o is SelectionChangedEventArgs)
            {
                var eventargs = o as SelectionChangedEventArgs;
                if (eventargs.AddedItems.Count == 1 && eventargs.AddedItems[0] is LongListSelectorItem)
                {
                    var choosedCity = (eventargs.AddedItems[0] as LongListSelectorItem).Item as City;
                    if (choosedCity != null)
                    {
                        TBLog.WriteLine("SearchLocationChoosePage:  choosedCity = " + choosedCity.CityName);
                        Dictionary<string, object> data = new Dictionary<string, object>();
                        data.Add("param_location", choosedCity.CityName);
                        // Hands the chosen city name back to the previous page under
                        // "param_location".
                        NavigationService.GoBackWithParam(data);
                    }
                }
            }
        }

        /// <summary>
        /// databind method
        /// </summary>
        /// <param name="m">The method.</param>
        protected override void DataBind(string m)
        {
        }

        /// <summary>
        /// This page sends no requests, so both overrides are empty.
        /// </summary>
        protected override void GetDataCompleted(string method)
        {
        }
    }
}
