using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MyAdsPoster.Controllers
{
    /// <summary>
    /// Has no members.
    /// </summary>
    public class ResizeImage 
    {
    };
}
