/*
 * Parameter object carrying an observable collection of image strings between views.
 */
using System.Collections.ObjectModel;

namespace DorviNix.ViewModels
{
    public class DetailToLargeImageViewParam
    {
        public ObservableCollection<string> ImageCollection { get; set; }

        
    }
}
