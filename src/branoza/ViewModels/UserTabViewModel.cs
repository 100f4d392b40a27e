/*
 * Declares an empty view model whose constructor does nothing.
 */
using branoza.Models;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace branoza.ViewModels
{
    public class UserTabViewModel
    {
        public UserTabViewModel()
        {
        }
    }

    
}
