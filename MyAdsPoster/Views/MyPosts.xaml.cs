/*
 * Shows a searchable, refreshable list of the user's ads, where each row can be swiped for delete,
 * edit and share actions and dragged onto another row. The constructor builds the row template in
 * code and attaches it to CVAdsList. Row bindings without a source read fields of the row's own
 * item. Bindings with source CVAdsList reach commands on the list's BindingContext through
 * "BindingContext.X" and pass the row item itself as the parameter. The search and close icons are
 * toggled so that exactly one of them is visible at a time.
 */
using MyAdsPoster.Models;
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MyAdsPoster.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPosts : ContentPage
    {
        public MyPosts()
        {
            InitializeComponent();

            // The initial state matches an empty search box: the search icon is shown and the
            // close icon is hidden, just as txtSearch_TextChanged sets them for empty text.
            lblSearchIcon.IsVisible = true;
            lblClose.IsVisible = false;

            // The factory runs once for each realized row, so every row gets its own view tree and
            // recognizers. Commands are bound through CVAdsList because a row's BindingContext is
            // the item and not the page-level object that owns the commands.
            var BindableLayout_LoadDataTemplate = new DataTemplate(() =>
            {
                var srlDragAndDrop = new StackLayout();

                // The outer stack is the drop target. Drag leave, drag over and drop each invoke a
                // list-level command with the hovered row's item, so the commands know which row
                // the pointer is over.
                var DragAndDrop = new DropGestureRecognizer { AllowDrop = true };
                DragAndDrop.SetBinding(DropGestureRecognizer.DragLeaveCommandProperty, new Binding("BindingContext.ItemDragLeave", source: CVAdsList));
                DragAndDrop.SetBinding(DropGestureRecognizer.DragLeaveCommandParameterProperty, new Binding("."));

                DragAndDrop.SetBinding(DropGestureRecognizer.DragOverCommandProperty, new Binding("BindingContext.ItemDraggedOver", source: CVAdsList));
                DragAndDrop.SetBinding(DropGestureRecognizer.DragOverCommandParameterProperty, new Binding("."));

                // Both this Drop handler and the bound ItemDropped command are attached to the
                // same recognizer, so a drop reaches both of them.
                DragAndDrop.Drop += DropGestureRecognizer_Drop_Collection;
                DragAndDrop.SetBinding(DropGestureRecognizer.DropCommandProperty, new Binding("BindingContext.ItemDropped", source: CVAdsList));
                DragAndDrop.SetBinding(DropGestureRecognizer.DropCommandParameterProperty, new Binding("."));

                srlDragAndDrop.GestureRecognizers.Add(DragAndDrop);

                // This 50-unit yellow strip is added before the row content, so it appears above
                // the row. It is visible only while the item's IsBeingDraggedOver is true, which
                // marks where the dragged row would land.
                var grdItems = new Grid
                {
                    BackgroundColor = Color.LightYellow,
                    HeightRequest = 50,
                };
                grdItems.SetBinding(IsVisibleProperty, new Binding("IsBeingDraggedOver"));
                srlDragAndDrop.Children.Add(grdItems);

                var swpItems = new SwipeView();

                // The drag source sits on the SwipeView, so the whole visible row can be picked
                // up. ItemDragged receives the row item as the item being moved.
                var drgItems = new DragGestureRecognizer { CanDrag = true };
                drgItems.DragStarting += DragGestureRecognizer_DragStarting_Collection;
                drgItems.SetBinding(DragGestureRecognizer.DragStartingCommandProperty, new Binding("BindingContext.ItemDragged", source: CVAdsList));
                drgItems.SetBinding(DragGestureRecognizer.DragStartingCommandParameterProperty, new Binding("."));
                swpItems.GestureRecognizers.Add(drgItems);

                // All three actions are right-side swipe items, added in the order delete, edit,
                // share. Each one invokes a list-level command with the row item.
                var swpItems_Delete = new SwipeItem { IconImageSource = "delete.png", BackgroundColor = Color.Red };
                swpItems_Delete.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.DeleteCommand", source: CVAdsList));
                swpItems_Delete.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                var swpItems_Update = new SwipeItem { IconImageSource = "edit.png", BackgroundColor = Color.DarkOrange };
                swpItems_Update.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.UpdateCommand", source: CVAdsList));
                swpItems_Update.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                var swpItems_Share = new SwipeItem { IconImageSource = "share.png", BackgroundColor = Color.ForestGreen };
                // The share action is shown only when the item's itemurivisible is true. Delete
                // and edit are always present.
                swpItems_Share.SetBinding(SwipeItem.IsVisibleProperty, new Binding("itemurivisible"));
                swpItems_Share.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.ShareCommand", source: CVAdsList));
                swpItems_Share.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                swpItems.RightItems.Add(swpItems_Delete);
                swpItems.RightItems.Add(swpItems_Update);
                swpItems.RightItems.Add(swpItems_Share);

                var grd_Main = new Grid
                {
                    BackgroundColor = Color.White,
                };

                // The frame draws the rounded, light-grey-bordered card around each row's content.
                var frm_Main = new Frame
                {
                    Padding = 5,
                    CornerRadius = 10,
                    BorderColor = Color.FromHex("#DDDDDD"),
                    BackgroundColor = Color.FromHex("#FFFFFE"),
                };

                var grd_Content = new Grid();

                var lbl_count = new Label { HorizontalOptions = LayoutOptions.Center };
                lbl_count.SetBinding(Label.TextProperty, new Binding("CountNumber"));

                // A corner radius of 50 on a 20x20 view is more than half its size, which makes
                // the badge render as a circle. Its fill comes from the item's NumberColor.
                var pv_count = new Xamarin.Forms.PancakeView.PancakeView
                {
                    Padding = 0,
                    CornerRadius = 50,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    Content = lbl_count
                };
                pv_count.SetBinding(BackgroundColorProperty, new Binding("NumberColor"));
                grd_Content.Children.Add(pv_count);

                // grd_Content has a single cell, so the badge and this stack overlap. The 40-unit
                // left margin keeps the text clear of the 20-unit-wide badge at the start.
                var srl_main = new StackLayout
                {
                    Margin = new Thickness(40, 0, 0, 0)
                };
                // The star widths split the row 2:1. For example, 300 units of width gives 200 to
                // the name and 100 to the right-aligned start_day.
                var grd_a1 = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                };

                var lbl_a1fc = new Label();
                lbl_a1fc.SetBinding(Label.TextProperty, new Binding("name"));
                var lbl_a1sc = new Label { HorizontalOptions = LayoutOptions.End };
                Grid.SetColumn(lbl_a1sc, 1);
                lbl_a1sc.SetBinding(Label.TextProperty, new Binding("start_day"));
                grd_a1.Children.Add(lbl_a1fc);
                grd_a1.Children.Add(lbl_a1sc);
                srl_main.Children.Add(grd_a1);

                // Four equal columns hold price, view count, like count and approval status. For
                // example, 320 units gives each column 80.
                var grd_a2 = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                };
                var lbl_a2fc = new Label();
                var formattedString_lbl_a2 = new FormattedString();
                var spn_price = new Span();
                spn_price.SetBinding(Span.TextProperty, new Binding("price"));
                formattedString_lbl_a2.Spans.Add(spn_price);
                // The fixed " Ks" span follows the bound price, so a price of 5000 shows as "5000
                // Ks".
                formattedString_lbl_a2.Spans.Add(new Span { Text = " Ks" });
                lbl_a2fc.FormattedText = formattedString_lbl_a2;
                grd_a2.Children.Add(lbl_a2fc);

                var lbl_a2fc1 = new Label();
                Grid.SetColumn(lbl_a2fc1, 1);
                var formattedString_lbl_a2fc1 = new FormattedString();
                // The text "eye" is drawn in the fontawesome font family as an icon, followed by
                // two spaces and the view count. The like column repeats this pattern with
                // "thumbs-up".
                formattedString_lbl_a2fc1.Spans.Add(new Span { Text = "eye", FontFamily = "fontawesome", TextColor = Color.Black });
                formattedString_lbl_a2fc1.Spans.Add(new Span { Text = "  " });
                var spn_view_count = new Span();
                spn_view_count.SetBinding(Span.TextProperty, new Binding("view_count"));
                formattedString_lbl_a2fc1.Spans.Add(spn_view_count);
                lbl_a2fc1.FormattedText = formattedString_lbl_a2fc1;
                grd_a2.Children.Add(lbl_a2fc1);

                var lbl_a2fc3 = new Label { Margin = new Thickness(10, 0, 0, 0) };
                Grid.SetColumn(lbl_a2fc3, 2);
                var formattedString_lbl_a2fc3 = new FormattedString();
                formattedString_lbl_a2fc3.Spans.Add(new Span { Text = "thumbs-up", FontFamily = "fontawesome", TextColor = Color.Blue });
                formattedString_lbl_a2fc3.Spans.Add(new Span { Text = "  " });
                var spn_like_count = new Span();
                spn_like_count.SetBinding(Span.TextProperty, new Binding("like_count"));
                formattedString_lbl_a2fc3.Spans.Add(spn_like_count);
                lbl_a2fc3.FormattedText = formattedString_lbl_a2fc3;
                grd_a2.Children.Add(lbl_a2fc3);

                var lbl_a2sc = new Label
                {
                    StyleId = "lblPending",
                    Margin = new Thickness(0, 0, 10, 0),
                    HorizontalOptions = LayoutOptions.End,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.End,
                };
                Grid.SetColumn(lbl_a2sc, 3);
                // The status label shows is_approved as text, colored by the item's pendingcolor,
                // and is aligned to the bottom-right of its column.
                lbl_a2sc.SetBinding(Label.TextProperty, new Binding("is_approved"));
                lbl_a2sc.SetBinding(Label.TextColorProperty, new Binding("pendingcolor"));
                grd_a2.Children.Add(lbl_a2sc);
                srl_main.Children.Add(grd_a2);

                // The note appears in red under the stats, but only when noteVisible is true.
                var grd_a3 = new Label
                {
                    TextColor = Color.Red,
                };
                grd_a3.SetBinding(Label.TextProperty, new Binding("note"));
                grd_a3.SetBinding(IsVisibleProperty, new Binding("noteVisible"));
                srl_main.Children.Add(grd_a3);
                grd_Content.Children.Add(srl_main);

                frm_Main.Content = grd_Content;

                grd_Main.Children.Add(frm_Main);
                swpItems.Content = grd_Main;
                srlDragAndDrop.Children.Add(swpItems);
                return srlDragAndDrop;
            });

            // The template is assigned after InitializeComponent because CVAdsList is created
            // there. The bindings above also reference it as their source.
            CVAdsList.ItemTemplate = BindableLayout_LoadDataTemplate;
        }

        /// <summary>
        /// Clearing the search text raises txtSearch_TextChanged, which restores the search icon.
        /// The spinner is then stopped after a fixed 2000 ms delay; this handler does not reload
        /// the list.
        /// </summary>
        async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            txtSearch.Text = String.Empty;
            await Task.Delay(2000);
            AdsRefreshView.IsRefreshing = false;
        }

        /// <summary>
        /// Tapping the close icon resets both icons and empties the box. Emptying the box also
        /// raises txtSearch_TextChanged, which applies the same icon state again.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            lblSearchIcon.IsVisible = true;
            lblClose.IsVisible = false;

            // Clear Text..
            txtSearch.Text = string.Empty;

        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null and empty text both count as an empty search and show the search icon. Any
            // other text, even a single space, shows the close icon instead.
            if (String.IsNullOrEmpty(txtSearch.Text))
            {
                lblSearchIcon.IsVisible = true;
                lblClose.IsVisible = false;
            }
            else
            {
                lblSearchIcon.IsVisible = false;
                lblClose.IsVisible = true;
            }
        }

        private void DropGestureRecognizer_Drop_Collection(object sender, DropEventArgs e)
        {
            // Marking the event handled stops the platform's default drop processing. The bound
            // ItemDropped command handles the drop instead.
            e.Handled = true;
        }

        private void DragGestureRecognizer_DragStarting_Collection(object sender, DragStartingEventArgs e)
        {

        }
    }
}
