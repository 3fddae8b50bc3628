/*
 * Builds store search links from URL templates kept in the Strings resources of the assembly
 * containing Default. The band or genre placeholder word is replaced with the given text.
 * LocalAmazonDomain returns the stored domain string.
 */
using System;
using System.Text;
using System.Reflection;
using System.Web.Caching;
using System.Web;
using System.Resources;

namespace CalraNix.PlayerPal
{
    public class AmazonAssociate
    {
        protected ResourceManager rm;
        public AmazonAssociate()
        {
            rm = new ResourceManager("CalraNix.PlayerPal.Strings",
                typeof(Default).Assembly);
        }

        public string BandSearchLink(string bandName)
        {
            string url = rm.GetString("bandUrl");
            // Replace changes every occurrence of "bandName", and the band name is inserted as
            // given, without URL encoding.
            return url.Replace("bandName", bandName);
        }

        public string GenreSearchLink(string genre)
        {
            string url = rm.GetString("genreUrl");
            return url.Replace("genreName", genre);
        }


        public string LocalAmazonDomain
        {
            get { return rm.GetString("amazonUrl"); }
        }
    }
}
