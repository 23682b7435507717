using MyAdsPoster.Controllers;
using MyAdsPoster.Models;
using MyAdsPoster.ViewModels;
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
        private Entry txtSearch;
        private Label lblSearchIcon;
        private Frame lblClose;
        private RefreshView AdsRefreshView;
        private CollectionView CVAdsList;

        public MyPosts()
        {
            InitializeComponent();

            // The box starts empty, so the search icon shows first.
            lblSearchIcon.IsVisible = true;
            lblClose.IsVisible = false;

            // The factory runs once per card, so every card gets its own gesture recognizers,
            // swipe items and labels. None of these objects are shared between items.
            var BindableLayout_LoadDataTemplate = new DataTemplate(() =>
            {
                var srlDragAndDrop = new StackLayout();

                var DragAndDrop = new DropGestureRecognizer { AllowDrop = true };
                // Inside the template the BindingContext is the ad item, so commands are read from
                // CVAdsList's BindingContext. The "." parameter then passes the item itself to the
                // command.
                DragAndDrop.SetBinding(DropGestureRecognizer.DragLeaveCommandProperty, new Binding("BindingContext.ItemDragLeave", source: CVAdsList));
                DragAndDrop.SetBinding(DropGestureRecognizer.DragLeaveCommandParameterProperty, new Binding("."));

                DragAndDrop.SetBinding(DropGestureRecognizer.DragOverCommandProperty, new Binding("BindingContext.ItemDraggedOver", source: CVAdsList));
                DragAndDrop.SetBinding(DropGestureRecognizer.DragOverCommandParameterProperty, new Binding("."));

                // The Drop event handler and the ItemDropped command are both attached. Both react
                // to the same drop, so changes to one must be checked against the other.
                DragAndDrop.Drop += DropGestureRecognizer_Drop_Collection;
                DragAndDrop.SetBinding(DropGestureRecognizer.DropCommandProperty, new Binding("BindingContext.ItemDropped", source: CVAdsList));
                DragAndDrop.SetBinding(DropGestureRecognizer.DropCommandParameterProperty, new Binding("."));

                srlDragAndDrop.GestureRecognizers.Add(DragAndDrop);

                var grdItems = new Grid
                {
                    BackgroundColor = Color.LightYellow,
                    HeightRequest = 50,
                };
                // This yellow 50-high strip is shown only while the item's IsBeingDraggedOver is
                // true. It marks the slot above the card where a dragged ad would land.
                grdItems.SetBinding(IsVisibleProperty, new Binding("IsBeingDraggedOver"));
                srlDragAndDrop.Children.Add(grdItems);

                var swpItems = new SwipeView();

                // The drag recognizer sits on the SwipeView, so the whole card can be dragged, not
                // only part of it. It shares the card with the swipe gesture.
                var drgItems = new DragGestureRecognizer { CanDrag = true };
                drgItems.DragStarting += DragGestureRecognizer_DragStarting_Collection;
                drgItems.SetBinding(DragGestureRecognizer.DragStartingCommandProperty, new Binding("BindingContext.ItemDragged", source: CVAdsList));
                drgItems.SetBinding(DragGestureRecognizer.DragStartingCommandParameterProperty, new Binding("."));
                swpItems.GestureRecognizers.Add(drgItems);

                var swpItems_Delete = new SwipeItem { IconImageSource = "delete.png", BackgroundColor = Color.Red };
                swpItems_Delete.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.DeleteCommand", source: CVAdsList));
                swpItems_Delete.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                var swpItems_Update = new SwipeItem { IconImageSource = "edit.png", BackgroundColor = Color.DarkOrange };
                swpItems_Update.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.UpdateCommand", source: CVAdsList));
                swpItems_Update.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                var swpItems_Share = new SwipeItem { IconImageSource = "share.png", BackgroundColor = Color.ForestGreen };
                // The share action is hidden whenever the item's itemurivisible is false. Delete
                // and edit stay available on every card.
                swpItems_Share.SetBinding(SwipeItem.IsVisibleProperty, new Binding("itemurivisible"));
                swpItems_Share.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.ShareCommand", source: CVAdsList));
                swpItems_Share.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                // Right items appear in the order they are added, so delete, edit and share keep
                // this sequence on screen.
                swpItems.RightItems.Add(swpItems_Delete);
                swpItems.RightItems.Add(swpItems_Update);
                swpItems.RightItems.Add(swpItems_Share);

                var grd_Main = new Grid
                {
                    BackgroundColor = Color.White,
                };

                var frm_Main = new Frame
                {
                    Padding = 5,
                    CornerRadius = 10,
                    BorderColor = new Color(0.8666666746139526, 0.8666666746139526, 0.8666666746139526, 1.0),
                    BackgroundColor = new Color(1.0, 1.0, 0.9960784316062927, 1.0),
                };

                var grd_Content = new Grid();

                var lbl_count = new Label { HorizontalOptions = LayoutOptions.Center };
                lbl_count.SetBinding(Label.TextProperty, new Binding("CountNumber"));

                // The badge is a fixed 20x20 square with a corner radius of 50, which rounds it
                // into a circle. It holds the position number, and its colour comes from the
                // item's NumberColor.
                var pv_count = new Xamarin.Forms.PancakeView.PancakeView
                {
                    Padding = 0,
                    CornerRadius = (CornerRadius)new CornerRadiusTypeConverter().ConvertFromInvariantString("50"),
                    HeightRequest = 20,
                    WidthRequest = 20,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    Content = lbl_count
                };
                pv_count.SetBinding(BackgroundColorProperty, new Binding("NumberColor"));
                // The badge and srl_main go into the same single grid cell, so they overlap. The
                // badge is pinned to the top-left corner.
                grd_Content.Children.Add(pv_count);

                // The left margin of 40 keeps the text clear of the 20-wide badge in the shared
                // cell. Shrinking it below 20 would put text under the badge.
                var srl_main = new StackLayout
                {
                    Margin = new Thickness(40, 0, 0, 0)
                };
                var grd_a1 = new Grid
                {
                    ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("2*,1*"),
                };

                var lbl_a1fc = new Label();
                lbl_a1fc.SetBinding(Label.TextProperty, new Binding("name"));
                var lbl_a1sc = new Label { HorizontalOptions = LayoutOptions.End };
                Grid.SetColumn(lbl_a1sc, 1);
                lbl_a1sc.SetBinding(Label.TextProperty, new Binding("start_day"));
                grd_a1.Children.Add(lbl_a1fc);
                grd_a1.Children.Add(lbl_a1sc);
                srl_main.Children.Add(grd_a1);

                var grd_a2 = new Grid
                {
                    ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*,*,*"),
                };
                var lbl_a2fc = new Label();
                var formattedString_lbl_a2 = new FormattedString();
                var spn_price = new Span();
                spn_price.SetBinding(Span.TextProperty, new Binding("price"));
                formattedString_lbl_a2.Spans.Add(spn_price);
                // The bound price is followed by a fixed " Ks" suffix. The price value itself
                // should not carry a unit.
                formattedString_lbl_a2.Spans.Add(new Span { Text = " Ks" });
                lbl_a2fc.FormattedText = formattedString_lbl_a2;
                grd_a2.Children.Add(lbl_a2fc);

                var lbl_a2fc1 = new Label();
                Grid.SetColumn(lbl_a2fc1, 1);
                var formattedString_lbl_a2fc1 = new FormattedString();
                // This span is drawn with the "fontawesome" font family, so its text must match
                // the name that font expects. It is not shown as plain text.
                formattedString_lbl_a2fc1.Spans.Add(new Span { Text = "eye", FontFamily = "fontawesome", TextColor = Color.Black });
                formattedString_lbl_a2fc1.Spans.Add(new Span { Text = "  " });
                var spn_view_count = new Span();
                spn_view_count.SetBinding(Span.TextProperty, new Binding("view_count"));
                formattedString_lbl_a2fc1.Spans.Add(spn_view_count);
                lbl_a2fc1.FormattedText = formattedString_lbl_a2fc1;
                grd_a2.Children.Add(lbl_a2fc1);

                // The extra left margin of 10 separates the likes column from the views column.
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
                    FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                    VerticalOptions = LayoutOptions.End,
                };
                Grid.SetColumn(lbl_a2sc, 3);
                // Status text and its colour are bound to separate properties, is_approved and
                // pendingcolor. Both must be set together for the label to read correctly.
                lbl_a2sc.SetBinding(Label.TextProperty, new Binding("is_approved"));
                lbl_a2sc.SetBinding(Label.TextColorProperty, new Binding("pendingcolor"));
                grd_a2.Children.Add(lbl_a2sc);
                srl_main.Children.Add(grd_a2);

                var grd_a3 = new Label
                {
                    TextColor = Color.Red,
                };
                grd_a3.SetBinding(Label.TextProperty, new Binding("note"));
                // The note label shows only when noteVisible is true, independent of whether note
                // holds text.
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

        private void InitializeComponent()
        {
            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 12d });
            labelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            labelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            Resources = new ResourceDictionary();
            Resources.Add(labelStyle);

            Title = "My Posts";
            BackgroundColor = Color.White;
            BindingContext = new MyPostsViewModel();

            var rootGrid = new Grid();
            if (Device.RuntimePlatform == Device.iOS)
            {
                rootGrid.Margin = new Thickness(0, 30, 0, 0);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                rootGrid.Margin = new Thickness(0, 10, 0, 0);
            }

            var mainGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 60 },
                    new RowDefinition { Height = 60 },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 100 }
                },
                Margin = new Thickness(5)
            };

            var lblTitle = new Label
            {
                Text = "ကြော်ငြာတင်ထားသောပစ္စည်းများ",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Red
            };
            mainGrid.Children.Add(lblTitle);

            var searchFrame = new Frame
            {
                Padding = new Thickness(2),
                BorderColor = Color.Gray,
                CornerRadius = 10,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(searchFrame, 1);

            var searchGrid = new Grid();

            txtSearch = new Entry();
            if (Device.RuntimePlatform == Device.Android)
            {
                txtSearch.Margin = new Thickness(5, 0, 5, -10);
            }
            txtSearch.Placeholder = "Search item name here....";
            txtSearch.SetBinding(Entry.TextProperty, "Search");
            txtSearch.HeightRequest = 50;
            txtSearch.TextChanged += txtSearch_TextChanged;
            searchGrid.Children.Add(txtSearch);

            lblSearchIcon = new Label
            {
                Text = "search",
                FontFamily = "fontawesome",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Margin = new Thickness(0, 0, 10, 0),
                HorizontalOptions = LayoutOptions.End
            };
            searchGrid.Children.Add(lblSearchIcon);

            lblClose = new Frame
            {
                Margin = new Thickness(0, 0, 10, 0),
                HorizontalOptions = LayoutOptions.End,
                CornerRadius = 15,
                WidthRequest = 15,
                HeightRequest = 15,
                BorderColor = Color.Gray,
                BackgroundColor = Color.Gray,
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.Center
            };
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += TapGestureRecognizer_Tapped;
            lblClose.GestureRecognizers.Add(closeTap);
            lblClose.Content = new Label
            {
                Text = "X",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.White,
                Margin = new Thickness(2, -2, 0, 0),
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            searchGrid.Children.Add(lblClose);

            searchFrame.Content = searchGrid;
            mainGrid.Children.Add(searchFrame);

            AdsRefreshView = new RefreshView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RefreshColor = Color.Orange
            };
            Grid.SetRow(AdsRefreshView, 2);
            AdsRefreshView.Refreshing += RefreshView_Refreshing;
            AdsRefreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");

            CVAdsList = new CollectionView();
            Grid.SetRow(CVAdsList, 2);
            CVAdsList.SetBinding(ItemsView.ItemsSourceProperty, "ItemList");
            CVAdsList.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedRow");
            CVAdsList.VerticalOptions = LayoutOptions.FillAndExpand;
            CVAdsList.SelectionMode = SelectionMode.Single;
            CVAdsList.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 2 };

            AdsRefreshView.Content = CVAdsList;
            mainGrid.Children.Add(AdsRefreshView);

            var buttonGrid = new Grid();
            Grid.SetRow(buttonGrid, 3);

            var btnQuickPost = new Button
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(10, 0, 10, 10),
                Text = "Quick Post",
                TextTransform = TextTransform.None
            };
            btnQuickPost.SetBinding(Button.CommandProperty, "GoToQAdsCommand");
            buttonGrid.Children.Add(btnQuickPost);

            var btnDetailPost = new Button
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(10, 0, 10, 10),
                Text = "Detail Post",
                TextTransform = TextTransform.None
            };
            btnDetailPost.SetBinding(Button.CommandProperty, "GoToAdsCommand");
            buttonGrid.Children.Add(btnDetailPost);

            mainGrid.Children.Add(buttonGrid);
            rootGrid.Children.Add(mainGrid);

            var overlay = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black,
                Opacity = 0.5
            };
            overlay.SetBinding(VisualElement.IsVisibleProperty, "QuickPostVisible");
            var overlayTap = new TapGestureRecognizer();
            overlayTap.SetBinding(TapGestureRecognizer.CommandProperty, "CancelCommand");
            overlay.GestureRecognizers.Add(overlayTap);
            rootGrid.Children.Add(overlay);

            var quickPostFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(25, 120, 25, 0),
                CornerRadius = 10,
                BackgroundColor = Color.FromHex("#FFFFFE")
            };
            quickPostFrame.SetBinding(VisualElement.IsVisibleProperty, "QuickPostVisible");

            var quickPostStack = new StackLayout { HeightRequest = 320 };

            var photoGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                }
            };
            photoGrid.Children.Add(new Label
            {
                Text = "ကုန်ပစ္စည်းပုံ",
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            });

            var photoFrame = new Frame
            {
                Padding = new Thickness(0),
                BorderColor = Color.Gray,
                HasShadow = true,
                WidthRequest = 150,
                HeightRequest = 150,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(photoFrame, 1);

            var photoContent = new Grid();
            var photoTap = new TapGestureRecognizer();
            photoTap.SetBinding(TapGestureRecognizer.CommandProperty, "PickPhotoCommand");
            photoContent.GestureRecognizers.Add(photoTap);

            var itemImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            itemImage.SetBinding(Image.SourceProperty, new Binding("ImagePath", converter: (IValueConverter)Application.Current.Resources["ByteArrayToImageSourceConverter"]));
            itemImage.SetBinding(VisualElement.RotationProperty, "Rotate");
            photoContent.Children.Add(itemImage);

            var coverImage = new Image
            {
                Source = (ImageSource)((IMarkupExtension)new ImageResourceExtension { Source = "MyAdsPoster.Assets.Images.OpenFolder.png" }).ProvideValue(null),
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            coverImage.SetBinding(VisualElement.IsVisibleProperty, "CoverImgVisible");
            photoContent.Children.Add(coverImage);

            photoFrame.Content = photoContent;
            photoGrid.Children.Add(photoFrame);
            quickPostStack.Children.Add(photoGrid);

            var nameGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                },
                Margin = new Thickness(0, 20, 0, 0)
            };
            nameGrid.Children.Add(new Label
            {
                Text = "အမည်",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            });
            var txtItemName = new Entry
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)),
                TextColor = Color.Black
            };
            Grid.SetColumn(txtItemName, 1);
            txtItemName.SetBinding(Entry.TextProperty, "ItemName");
            nameGrid.Children.Add(txtItemName);
            quickPostStack.Children.Add(nameGrid);

            quickPostStack.Children.Add(new Label
            {
                Margin = new Thickness(0, 20, 0, 0),
                Text = "ဝယ်သူအလွယ်တကူရှာတွေ့နိုင်မည့် အမည်ဖြစ်ရပါမည်။",
                FontAttributes = FontAttributes.Bold
            });

            var actionGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Margin = new Thickness(0, 30, 0, 0)
            };

            var lblCancel = new Label
            {
                Text = "Cancel",
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.DeepPink,
                FontSize = 20
            };
            var cancelTap = new TapGestureRecognizer();
            cancelTap.SetBinding(TapGestureRecognizer.CommandProperty, "CancelCommand");
            lblCancel.GestureRecognizers.Add(cancelTap);
            actionGrid.Children.Add(lblCancel);

            var lblOk = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = "OK",
                TextColor = Color.DeepPink,
                FontSize = 20
            };
            Grid.SetColumn(lblOk, 1);
            var okTap = new TapGestureRecognizer();
            okTap.SetBinding(TapGestureRecognizer.CommandProperty, "PostCommand");
            lblOk.GestureRecognizers.Add(okTap);
            actionGrid.Children.Add(lblOk);

            quickPostStack.Children.Add(actionGrid);
            quickPostFrame.Content = quickPostStack;
            rootGrid.Children.Add(quickPostFrame);

            var loadingImage = new Image
            {
                Source = "loading.gif",
                IsAnimationPlaying = true,
                HeightRequest = 70,
                WidthRequest = 70,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadingImage.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            rootGrid.Children.Add(loadingImage);

            Content = rootGrid;
        }

        /// <summary>
        /// Clearing the search also clears the bound "Search" property, so a pull-to-refresh starts
        /// from an unfiltered list. IsRefreshing is reset here so the spinner stops even if the
        /// bound RefreshCommand never resets it.
        /// </summary>
        async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            txtSearch.Text = String.Empty;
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

        /// <summary>
        /// Only one of the search icon and the clear button is shown at a time; both share the end
        /// slot of the search grid.
        /// </summary>
        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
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
            // Marking the drop as handled stops Xamarin.Forms from doing its default drop
            // processing, so nothing is copied into the list.
            e.Handled = true;
        }

        private void DragGestureRecognizer_DragStarting_Collection(object sender, DragStartingEventArgs e)
        {

        }
    }
}
