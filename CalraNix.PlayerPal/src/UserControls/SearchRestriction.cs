/*
 * Wraps a restriction string and classifies it by case-insensitive substring tests for albumtype,
 * tracktype or artisttype anywhere in the text. The tests are independent, so
 * "AlbumType,TrackType" makes both IsAlbumTitle and IsAudioItem true.
 */
namespace CalraNix.PlayerPal.UserControls
{
   using System;

   public class SearchRestriction
   {
      private string _SearchRestrictionString;
      public string SearchRestrictionString
      {
         get
         {
            return this._SearchRestrictionString;
         }
         set
         {
            this._SearchRestrictionString = value;
         }
      }

      public SearchRestriction(string searchRestrictionString)
      {
         this._SearchRestrictionString = searchRestrictionString;
      }
      
      public bool IsAlbumTitle
      {
         get
         {
            // A null restriction string throws NullReferenceException at ToLower; this holds for
            // all three properties.
            if(this.SearchRestrictionString.ToLower().IndexOf("albumtype") > -1)
            {
                  return true;
            }
            return false;
         }
      }
      
      public bool IsAudioItem
      {
         get
         {
            if(this.SearchRestrictionString.ToLower().IndexOf("tracktype") > -1)
            {
               return true;
            }
            return false;
         }
      }

      
      public bool IsArtistItem
      {
         get
         {
            if(this.SearchRestrictionString.ToLower().IndexOf("artisttype") > -1)
            {
               return true;
            }
            return false;
         }
      }
   }
}
