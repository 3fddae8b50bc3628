/*
 * Builds search links by reading URL templates from the Strings resources and replacing a
 * placeholder with the given band or genre. A single ResourceManager, created in the constructor,
 * serves every lookup.
 */
namespace CalraNix.PlayerPal
{
    using System;
    using System.Resources;

    /// <summary>
    /// Summary description for AmazonAssociate.
    /// </summary>
    public class AmazonAssociate
    {
        protected ResourceManager rm;
        public AmazonAssociate()
        {
            this.rm = new ResourceManager("CalraNix.PlayerPal.Strings", typeof(CalraNix.PlayerPal.Default).Assembly);
        }
        public string BandSearchLink(string bandName)
        {
            string wintelguyUrl = this.rm.GetString("bandUrl");
            // Replace swaps every occurrence of the literal text bandName, e.g. a template ending
            // in ?q=bandName with Blur gives ?q=Blur.
            return wintelguyUrl.Replace("bandName", bandName);
        }

        public string GenreSearchLink(string genre)
        {
            string wintelguyUrl = this.rm.GetString("genreUrl");
            return wintelguyUrl.Replace("genreName", genre);
        }

        public string LocalAmazonDomain
        {
            get
            {
                return this.rm.GetString("amazonUrl");
            }
        }
    }
}
