/*
 * Shows four text slides in a carousel and opens the login page modally when its event handler
 * runs. Each slide is an ObservableViewModel whose text comes from the resources; only the fourth
 * is marked visible.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using branoza.Bindings;

namespace branoza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstSlider : ContentPage
    {
        List<ObservableViewModel> slides;
        public FirstSlider()
        {
            // Must run first: it creates the XAML elements, including carousel, which is null
            // until then.
            InitializeComponent();
            var slide1 = Auto.Resources.SlideOne;
            var slide2 = Auto.Resources.SlideTwo;
            var slide3 = Auto.Resources.SlideThree;
            var slide4 = Auto.Resources.SlideFour;
            // Order here is the carousel's display order; IsVisible is true only on the fourth
            // slide.
            slides = new List<ObservableViewModel>
            {
                new ObservableViewModel
                {
                    Text = slide1,
                    IsVisible = false,
                },
                new ObservableViewModel
                {
                    Text = slide2,
                    IsVisible = false,
                },
                new ObservableViewModel
                {
                    Text = slide3,
                    IsVisible = false,
                },
                new ObservableViewModel
                {
                    Text = slide4,
                    IsVisible = true,
                }                
            };

            carousel.ItemsSource = slides;

    }
        /// <summary>
        /// Ignores its sender and arguments; the push is not awaited, so it returns before the page
        /// appears.
        /// </summary>
        void getSLide(object o, EventArgs e)
        {
            
            Navigation.PushModalAsync(new LoginRadioPage());

        }
}
}
