/*
 * Fills a fixed four-slot address template (address line, city, state, zip code) by replacing each
 * placeholder with a value, then renders what is left as one string. Values arrive through the
 * four write-only properties, or by key through SetAddressComponent. Any slot never filled drops
 * out when GetFormattedAddress runs. SetAddressTemplate starts over from the empty template.
 */
using System;
using System.Linq;
using System.Text;
using Intuit.Dalvevik.Wte.Service.Import.QuickBooks;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.Import.QuickBooks
{
    public class BusinessAddressBuilder
    {
        const string AddressLine1PlaceHolder = "<addressline1>";
        const string CityPlaceHolder = "<city>";
        const string StatePlaceHolder = "<state>";
        const string ZipCodePlaceHolder = "<zipcode>";
        
        const char CommaSeperator = ',';
        const char Space = ' ';

        /// <summary>
        /// Holds the template being filled. Each setter replaces its placeholder inside this
        /// builder, so each slot can be filled once per template.
        /// </summary>
        private StringBuilder address;
        
        public BusinessAddressBuilder()
        {            
            SetAddressTemplate();
        }

        public void SetAddressTemplate()
        {
            address = new StringBuilder(string.Format("{0}{1}{2}{3}", AddressLine1PlaceHolder,
                                          CityPlaceHolder,
                                          StatePlaceHolder,
                                          ZipCodePlaceHolder));
        }

        public string AddressLine1
        {
            set
            {

                // The first assignment consumes the placeholder, so a second one is ignored until
                // SetAddressTemplate runs. A null value leaves only the newline, because string
                // concatenation treats null as empty.
                if (address.ToString().Contains(AddressLine1PlaceHolder))
                {

                    address.Replace(AddressLine1PlaceHolder, value + Environment.NewLine);
                }
            }
        }

        public string City
        {
            set
            {
                if (address.ToString().Contains(CityPlaceHolder))
                {
                    address.Replace(CityPlaceHolder, value + CommaSeperator + Space);
                }
            }
        }

        public string State
        {
            set
            {
                if (address.ToString().Contains(StatePlaceHolder))
                {
                    address.Replace(StatePlaceHolder, value + Space);
                }
            }
        }

        public string ZipCode
        {
            set
            {
                if (address.ToString().Contains(ZipCodePlaceHolder))
                {
                    address.Replace(ZipCodePlaceHolder, value);
                }
            }
        }

        /// <summary>
        /// Keys must match exactly, including case. Any other key, null included, falls to the
        /// default branch and throws NotSupportedException.
        /// </summary>
        public void SetAddressComponent(string addressComponent, string value)
        {
            switch (addressComponent)
            { 
                case "Address":
                    AddressLine1 = value;
                    break;
                case "City":
                    City = value;
                    break;
                case "State":
                    State = value;
                    break;
                case "Zip":
                    ZipCode = value;
                    break;
                default:
                    throw new NotSupportedException("Address Component not Supported");
            }
        }

        /// <summary>
        /// Example: address "a", city "b", state "c" and zip "d" give "a", a newline, then "b, c
        /// d". With the city unset the result is "a", a newline, then "c d". The placeholders are
        /// removed from the shared builder itself, so setters called afterwards find nothing to
        /// fill.
        /// </summary>
        public string GetFormattedAddress()
        {
            return address.Replace(AddressLine1PlaceHolder, string.Empty)
                        .Replace(CityPlaceHolder, string.Empty)
                        .Replace(StatePlaceHolder, string.Empty)
                        .Replace(ZipCodePlaceHolder, string.Empty)
                        .ToString();
        }
    }
}
