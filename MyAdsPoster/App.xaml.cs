/*
 * Sets up the application by showing a splash page inside a navigation stack, exposing one shared
 * database object that is created lazily in the local application data folder, and running
 * database initialisation when the app starts.
 */
using MyAdsPoster.Controllers;
using MyAdsPoster.Views;
using Plugin.SimpleAudioPlayer;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyAdsPoster
{
    public partial class App : Application
    {
        public static ISimpleAudioPlayer SimpleAudioPlayer;
        static DBServiceLiteIOS dbase;
        public static DBServiceLiteIOS Dbase
        {
            get
            {
                // The object is created on first access only, so every later caller gets the same
                // instance and file path.
                if (dbase == null)
                {
                    dbase = new DBServiceLiteIOS(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "ExPosAdsDeviceId.db3"));
                }
                return dbase;
            }
        }
        public App()
        {
            InitializeComponent();

            // Wrapping the splash page in a NavigationPage gives later pages a stack to be pushed
            // onto.
            MainPage = new NavigationPage(new Splash());
        }

        protected override void OnStart()
        {
            DBServiceLite.Init();
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
