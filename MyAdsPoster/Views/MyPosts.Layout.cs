/*
 * Builds the posts page in code, binding a search box, refreshable item list, post buttons and a
 * dimmed quick-post popup to MyPostsViewModel.
 */
using MyAdsPoster.Controllers;
using MyAdsPoster.ViewModels;
using Xamarin.Forms;

namespace MyAdsPoster.Views
{
    /// <summary>
    /// The page's controls, built in code.
    /// </summary>
    public partial class MyPosts
    {
        private Entry txtSearch;
        private Label lblSearchIcon;
        private Frame lblClose;
        private RefreshView AdsRefreshView;
        private CollectionView CVAdsList;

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
                Source = (ImageSource)new ImageResourceExtension { Source = "MyAdsPoster.Assets.Images.OpenFolder.png" }.ProvideValue(null),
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
    }
}
