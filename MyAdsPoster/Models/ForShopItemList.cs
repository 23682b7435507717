/*
 * View-side model for one shop item in a list. Server fields are kept as strings, and a few
 * read-only properties derive visibility and colour names from is_approved and note. Only the two
 * drag flags raise change notifications, through ObservableObject.SetProperty, so a drag-and-drop
 * view can mark the item being moved and the one under it.
 */
using System;
using Xamarin.CommunityToolkit.ObjectModel;

namespace MyAdsPoster.Models
{
    public class ForShopItemList : ObservableObject
    {
        public string CountNumber { get; set; }
        public string AID { get; set; }
        public string name { get; set; }
        public string price { get; set; }
        public string min_price { get; set; }
        public string description { get; set; }
        public string img { get; set; }
        public string category_id { get; set; }
        public string categoryName { get; set; }
        public string subcategory_id { get; set; }
        public string subcategoryName { get; set; }
        public string childcategory_id { get; set; }
        public string childcategory_name { get; set; }
        public string brand { get; set; }
        public string discount_per { get; set; }
        public string rkey { get; set; }
        public string day_limit { get; set; }
        public string start_day { get; set; }
        public string end_day { get; set; }
        public string is_promote { get; set; }
        public string like_count { get; set; }
        public string view_count { get; set; }
        public string is_approved { get; set; }
        public string note { get; set; }
        public string is_wholesale { get; set; }
        public string type_id { get; set; }
        public string type { get; set; }
        public string position { get; set; }

        /// <summary>
        /// True only for the exact text "Approved.", trailing period included; any other value,
        /// including null, gives false.
        /// </summary>
        public bool itemurivisible { 
            get {
                if (is_approved== "Approved.")
                {
                    return true;
                }
                return false;
            }
        }
        public string itemuri { get; set; }

        /// <summary>
        /// "Pending..." gives Red and "Approved." gives Green. Every other value, null included,
        /// gives DarkOrange, and the results are colour names as strings for binding.
        /// </summary>
        public string pendingcolor { get {
                if (is_approved == "Pending...")
                {
                    return "Red";
                }
                else if (is_approved == "Approved.")
                {
                    return "Green";
                }
                else return "DarkOrange";
            } }
        /// <summary>
        /// Visible only when note has at least one character, so a note made only of spaces still
        /// counts as present.
        /// </summary>
        public bool noteVisible 
        { 
            get 
            {
                if (String.IsNullOrEmpty(note))
                {
                    return false;
                }
                else return true;
            } 
        }

        /// <summary>
        /// White for "Pending..." and "Approved.", Red for any other value including null.
        /// </summary>
        public string NumberColor
        {
            get
            {
                if (is_approved == "Pending...")
                {
                    return "White";
                }
                else if (is_approved == "Approved.")
                {
                    return "White";
                }
                else return "Red";
            }
        }
        bool _isBeingDragged;
        public bool IsBeingDragged { get => _isBeingDragged; set => SetProperty(ref _isBeingDragged, value); }

        bool _isBeingDraggedOver;
        public bool IsBeingDraggedOver { get => _isBeingDraggedOver; set => SetProperty(ref _isBeingDraggedOver, value); }
    }
}
