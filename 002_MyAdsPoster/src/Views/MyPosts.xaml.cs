using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyAdsPoster.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPosts : ContentPage
    {
        public MyPosts()
        {
            InitializeComponent();

            // The box starts empty, so the search icon shows first.
            lblSearchIcon.IsVisible = true;
            lblClose.IsVisible = false;
        }

        async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            // The refresh spinner stays visible until IsRefreshing is set back to false, so it is
            // reset after the two-second pause.
            await Task.Delay(2000);
            AdsRefreshView.IsRefreshing = false;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            lblSearchIcon.IsVisible = true;
            lblClose.IsVisible = false;

            // Clear Text..
            txtSearch.Text = string.Empty;

        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box shows the search icon; any text swaps it for the clear button.
            if (txtSearch.Text.Length > 0)
            {
                lblSearchIcon.IsVisible = false;
                lblClose.IsVisible = true;
            }
            else
            {
                lblSearchIcon.IsVisible = true;
                lblClose.IsVisible = false;
            }
        }

        private void DropGestureRecognizer_Drop_Collection(object sender, DropEventArgs e)
        {
            // Marking the drop as handled stops Xamarin.Forms from doing its default drop
            // processing, so nothing is copied into the list.
            e.Handled = true;
        }

        private void DragGestureRecognizer_DragStarting_Collection(object sender, DragStartingEventArgs e)
        {

        }
    }
}
