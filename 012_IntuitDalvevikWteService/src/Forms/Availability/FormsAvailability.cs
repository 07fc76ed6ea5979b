using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Map.Factory;
using System.Xml.Serialization;
using Intuit.Dalvevik.Map.Logging;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Map.Config;
using System.Xml.Schema;

namespace Intuit.Dalvevik.Wte.Service.Forms.Availability
{
    /// <summary>
    /// Holds pair of updated date and forms avalability file.
    /// </summary>
    public class FormsAvailabilityInfo
    {
        /// <summary>
        /// The parsed forms availability file.
        /// </summary>
        public Intuit.Dalvevik.Wte.Service.Forms.Availability.formsavail FormAvailability { get; set; }
        /// <summary>
        ///  The time when this information was updated.
        /// </summary>
        public DateTime LastUpdate { get; set; }
    }

    /// <summary>
    /// A connection to the forms availability site.
    /// </summary>
    public class FormsAvailability : IFormsAvailability
    {
        /// <summary>
        /// Determines how often the program will check for new dates.  Set for 15 minutes.
        /// </summary>
        const int kFreshnessInterval = 900;
        // .XML is append to file to name to narrow the search and still determine
        // direty from file
        const string kFileExtension = ".xml";

        // Path and File information to load.  This is stored in the 
        //		Intuit.Dalvevik.Wte.Service.Delivery.FAXMLLocation key in
        // localRnd.proph, packageConfig.proph, and packageConfigUrl.proph
        private const string FormsAvailabilityXMLLocation = "Intuit.Dalvevik.Wte.Service.Delivery.FAXMLLocation";

        // Use this to determine if a final forms is within a certain time span
        // to get an E-file or Print Ready date.  This value represents the number
        // of days within this date range
        const int kDaysWithin = 7;

        // Constant strings to convey debug status information
        const string kNoEfileDate = "Cannot E-file";
        /// <summary>
        /// These strings are shown to users in place of a date whenever no real date applies.
        /// </summary>
        const string kNoPrintDate = "E-file only";

        // Const string to indicate
        const string kReadyNowDate = "Ready -- Update now";

        // The form is in the past and is available now
        const string kDateInPast = "Ready Soon";

        // This indicates that no file was found or no form was found
        const string kDefaultDate = "TBD";

        string myFormsAvailabilityPath = null;

        /// <summary>
        /// It hold the already loaded form data.
        /// </summary>
        Dictionary<string, FormsAvailabilityInfo> myFormsAvailabilityInfo;

        #region Singleton members
        
        /// <summary>
        /// Created on first read of Instance and registered with Ioc at that time; the getter has
        /// no locking.
        /// </summary>
        private static IFormsAvailability myFormAvailabilityInstance = null;

        /// <summary>
        /// Retrieves the singleton FormsAvailability object. Note this singleton is in
        /// contrast to the other forms objects which are only singletons under very
        /// specific circumstances.
        /// </summary>
        public static IFormsAvailability Instance
        {
            get
            {
                if (myFormAvailabilityInstance == null)
                {
                    // Registration happens only once, together with creation, so Ioc resolves this
                    // same instance afterwards.
                    myFormAvailabilityInstance = new FormsAvailability();

                    Ioc.Register<IFormsAvailability>(myFormAvailabilityInstance);
                }

                return myFormAvailabilityInstance;
            }
        }
        #endregion

        // The cached forms availability form.  This value is updated when the date ticks over
        private FormItem myCachedFormItem = null;
        // The formset that myCachedFormItem was taken from.
        private string myCachedFormset = null;
        /// <summary>
        /// Set by UpdateFormsAvailitility whenever a file is (re)loaded; GetForm then bypasses the
        /// single cached FormItem so stale data is not returned.
        /// </summary>
        private bool myNewFormsAvailability = false;

        /// <summary>
        /// Construct a forms availability object.
        /// </summary>
        public FormsAvailability()
        {
            this.myFormsAvailabilityInfo = new Dictionary<string, FormsAvailabilityInfo>();
        }

        /// <summary>
        /// Request a date for the forms availability.
        /// </summary>
        /// <param name="formset"></param>
        /// <param name="form"></param>
        /// <param name="typeOfDate"></param>
        /// <returns></returns>
        public string RequestAvailabilityDate(string formset, string form, AvailabilityDate typeOfDate, bool allowDownload)
        {
            LoggerUtil.CloudLoggingInfo("FormAvailability", "RequestAvailabilityDate is getting called from Per for form "+form+" with date of "+typeOfDate);

            // Check to see if the form is there first and set a default date
            FormItem tempFormItem = GetForm(formset, form, allowDownload);
            // A form missing from the availability file, or a file that could not be loaded, is
            // reported as "Ready Soon" and not as a date.
            if (tempFormItem == null)
                return kDateInPast;

            // Don't let a blank string get through
            string returnDate = "";

            // Get the current time
            System.DateTime currentTime = System.DateTime.Now;

            switch(typeOfDate)
            {
                // We want an E-file date
                case AvailabilityDate.ActualEfileDate:
                    if (tempFormItem.HasActualEFDate)
                    {
                        // Quoted '/' forces a slash separator whatever the current culture, giving
                        // for example 04/15/2024.
                        returnDate = tempFormItem.EFDateTime.ToString("MM'/'dd'/'yyyy");
                    }
                    break;

                // We want a print date
                case AvailabilityDate.ActualPrintDate:
                    if (tempFormItem.HasActualPrintDate)
                    {
                        returnDate = tempFormItem.PrintDate.ToString("MM'/'dd'/'yyyy");
                    }
                    break;

                // We want the date it is planned to come through
                case AvailabilityDate.PlannedEfileDate:
                    System.DateTime efDatetime = tempFormItem.PlannedEFDateTime;
                    System.TimeSpan timeDiffEf = currentTime.Subtract(efDatetime);

                    // A planned date within 5 seconds of now is taken as the DateTime.Now
                    // placeholder and not as a real date, so "Ready Soon" is shown.
                    if (Math.Abs(timeDiffEf.TotalSeconds) < 5)
                    {
                        returnDate = kDateInPast;
                    }
                    else
                    {
                        returnDate = efDatetime.ToString("MM'/'dd'/'yyyy");
                    }

                    break;

                // We want the date the print forms will enter this software
                // drop to the printer
                case AvailabilityDate.PlannedPrintDate:
                    System.DateTime printDatetime = tempFormItem.PlannedPrintDateTime;
                    System.TimeSpan timeDiffPrint = currentTime.Subtract(printDatetime);

                    if (Math.Abs(timeDiffPrint.TotalSeconds) < 5)
                    {
                        returnDate = kDateInPast;
                    }
                    else
                    {
                        returnDate = printDatetime.ToString("MM'/'dd'/'yyyy");
                    }

                    break;
            }

            // If a form has been in the past, make the timestamp 
            // say that.
            if (returnDate == "")
            {
                returnDate = kDateInPast;
            }

            return returnDate;
        }

        #region Format related stuff

        /// <summary>
        /// Determines whether any forms not yet final exist of the given type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool AnyNonFinalFormsOfType(FormsTest type)
        {
            bool innerReturn = false;


            // Look up the latest forms
            ICollection<GroupCopyErrorItem> groupcopyerr = GetNonFinalForms();

            if (groupcopyerr != null)
            {
                // Do a per-workflow, per-group, find out what's here
                bool foundFedFormsets = false;
                bool foundStateFormsets = false;


                foreach (GroupCopyErrorItem groupCopyErr in groupcopyerr)
                {
                    if (groupCopyErr.Type == GroupCopyErrorItem.GroupType.Federal)
                    {
                        foundFedFormsets = true;
                    }
                    else if (groupCopyErr.Type == GroupCopyErrorItem.GroupType.State)
                    {
                        foundStateFormsets = true;
                    }
                }

                // Let's see what we want to check for
                if (type == FormsTest.FEDERAL_ONLY)
                {
                    innerReturn = foundFedFormsets;
                }
                else if (type == FormsTest.STATE_ONLY)
                {
                    innerReturn = foundStateFormsets;
                }
                else
                {
                    // For any other test value, any non-final group at all counts, including
                    // groups that are neither federal nor state.
                    innerReturn = groupcopyerr.Count > 0;
                }
            }

            return innerReturn;
        }

        /// <summary>
        /// Gets the forms availability infomation supplied to the caller as a list.
        /// </summary>
        /// <returns></returns>
        public List<FormsAvailableInfo> GetFormsAvailabilityDisplayInfo(bool allowDownload)
        {
            // Return an array of forms and availability calendar
            List<FormsAvailableInfo> returnDisplayInfo = new List<FormsAvailableInfo>();

            // Look up the latest forms
            ICollection<GroupCopyErrorItem> groupcopyerr = GetNonFinalForms();
            System.DateTime currentTime = System.DateTime.Now;

            // If we have an error list of non final things
            if (groupcopyerr != null)
            {
                // Iterate through all possible formset errors
                foreach (GroupCopyErrorItem groupCopyErr in groupcopyerr)
                {
                    // Now iterate through all forms within the formset
                    foreach (ContainerCopyErrorItem contCopyErr in groupCopyErr.ContainerCopyErrors)
                    {
                        string efileDate = kDefaultDate;
                        string printDate = kDefaultDate;

                        // Let's check for the efileable case
                        if (!HasForm(groupCopyErr.FormSetId, contCopyErr.FormId, allowDownload))
                        {
                            efileDate = kDateInPast;
                        }
                        else
                        {
                            if (!IsFormEFilable(groupCopyErr.FormSetId, contCopyErr.FormId, allowDownload))
                            {
                                efileDate = kNoEfileDate;
                            }
                            else
                            {
                                DateTime efDate = this.EFileDate(groupCopyErr.FormSetId, contCopyErr.FormId, allowDownload);
                                TimeSpan timeDiff = currentTime.Subtract(efDate);

                                // If the difference is less than 5 seconds, it came in once the
                                // program loaded, so we want to display a non-date

                                // If the difference is zero, it came in well before the program
                                // loaded, so we want to display a non-date also

                                if (Math.Abs(timeDiff.TotalSeconds) < 5)
                                {
                                    efileDate = kDateInPast;
                                }
                                else if (timeDiff.TotalSeconds > 0)
                                {
                                    efileDate = kDateInPast;
                                }
                                else
                                {
                                    efileDate = efDate.ToString("MM'/'dd'/'yyyy");
                                }
                            }
                        }

                        // Now we want to check for the existence of the printable case
                        if (!HasForm(groupCopyErr.FormSetId, contCopyErr.FormId, allowDownload))
                        {
                            printDate = kDateInPast;
                        }
                        else
                        {
                            if (!IsFormPrintable(groupCopyErr.FormSetId, contCopyErr.FormId, allowDownload))
                            {
                                printDate = kNoPrintDate;
                            }
                            else
                            {
                                DateTime pDate = this.PrintDate(groupCopyErr.FormSetId, contCopyErr.FormId, allowDownload);
                                TimeSpan timeDiff = currentTime.Subtract(pDate);

                                // If the difference is less than 5 seconds, it came in once the
                                // program loaded, so we want to display a non-date

                                // If the difference is zero, it came in well before the program
                                // loaded, so we want to display a non-date also

                                if (Math.Abs(timeDiff.TotalSeconds) < 5)
                                {
                                    printDate = kDateInPast;
                                }
                                else if (timeDiff.TotalSeconds > 0)
                                {
                                    printDate = kDateInPast;
                                }
                                else
                                {
                                    printDate = pDate.ToString("MM'/'dd'/'yyyy");
                                }
                            }
                        }

                        // The fourth argument is always an empty string here.
                        FormsAvailableInfo fInfo = new FormsAvailableInfo(groupCopyErr.GroupCopyName,
                            contCopyErr.ContainerCopyName, contCopyErr.Description, "", printDate, efileDate);

                        returnDisplayInfo.Add(fInfo);

                    } // End - Foreach container copy error item in group copy error item

                } // End - Foreach group copy error item

            } // End - if(groupcopyerr != NULL)

            return returnDisplayInfo;
        }

        /// <summary>
        /// Gets forms availability display information.
        /// </summary>
        /// <returns>The FAXML file as a string.</returns>
        public string GetFormsAvailabilityNotification()
        {
            StringBuilder retVal = new StringBuilder();

            // Get the base URL and-reassign to the correct one
            string baseUrl =ConfigManager.GetString("ProductUrlConfiguration", "OnLine.FormsNotification","");
            retVal.Append(baseUrl);

            // The first form parameter is prefixed with '?' and later ones with '&', for example
            // base?dom=10;EZ;MISC;WIN&dom=....
            bool needsQuestionMark = true;

            // Look up the latest forms
            ICollection<GroupCopyErrorItem> groupcopyerr = GetNonFinalForms();

            // If we have an error list of non final things
            if (groupcopyerr != null)
            {
                // Iterate through all possible formset errors
                foreach (GroupCopyErrorItem groupCopyErr in groupcopyerr)
                {
                    // Now iterate through all forms within the formset
                    foreach (ContainerCopyErrorItem contCopyErr in groupCopyErr.ContainerCopyErrors)
                    {
                        // If we have appended a proper URL, then wail
                        // on it.

                        // Ok, the URL is (http), if we have not having appended to the
                        // URL before, append a question mark this will allow you to type:
                        // form.htm?the&form&list&under&the&cgi

                        if (needsQuestionMark)
                        {
                            retVal.Append('?');
                            needsQuestionMark = false;
                        }
                        else
                        {
                            retVal.Append('&');
                        }

                        // Now we must append
                        // 10 EZ MISC C WIN
                        //     \    \ \   \ \
                        //      \    \ \  platform
                        //       \    \ confirmation ID
                        //        \    type
                        //         form #

                        string formparams = String.Format( "dom={0};{1};{2};WIN",
                            groupCopyErr.FormSetId,
                            contCopyErr.FormId,
                            contCopyErr.ContainerCopyName);

                        retVal.Append(formparams);

                    } // End - Foreach container copy error item in group copy error item

                } // End - Foreach group copy error item

            } // End - if(groupcopyerr != NULL)

            return retVal.ToString();
        }

        /// <summary>
        /// Determines whether a file exists in the download case.
        /// </summary>
        /// <returns></returns>
        public bool FileExistsForFormset(string formset)
        {
            string fileName = FileName(formset);

            if (File.Exists(fileName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Used to determine if the forms are available
        /// for more information
        /// </summary>
        /// <returns></returns>
        public bool FormsWithinExpectedDateRange()
        {
            // Boolean to hold our return value
            bool boolreturn = false;
            bool efileChecked = false;
            // No download is ever made here; only files already cached on disk are read.
            bool allowDownload = false;

            // If forms is invoked from BB it is not wrapped in IOC, this is valid Don T remove Protection against .NET exceptions..
            IFormsAvailabilityInterop faw = Ioc.TryResolve<IFormsAvailabilityInterop>();
            if (faw != null)
            {
                // See what our efile option is for sure
                efileChecked = faw.IsEFChecked();
            }

            // This indicates what we have already recorded
            System.DateTime latestExpectedDatetime = System.DateTime.Today;
            // The first form found replaces the initial value of today, so the result is the
            // maximum of form dates even when all of them are earlier than today.
            bool firstTime = true;

            // Look up the latest forms
            ICollection<GroupCopyErrorItem> groupcopyerr = GetNonFinalForms();

            // If we have an error list of non final things
            if (groupcopyerr != null)
            {
                // Iterate through all possible formset errors
                foreach (GroupCopyErrorItem groupCopyErr in groupcopyerr)
                {
                    // We only care about federal forms
                    if (groupCopyErr.Type == GroupCopyErrorItem.GroupType.Federal)
                    {
                        // Now iterate through all forms within the formset
                        foreach (ContainerCopyErrorItem contCopyErr in groupCopyErr.ContainerCopyErrors)
                        {
                            // Now get the current time stamp for this guy and decide
                            // if we have already gone overboard

                            System.DateTime formDatetime;

                            // Query forms server to see if we are allowed to efile or print
                            if (efileChecked)
                            {
                                formDatetime = EFileDate(
                                    groupCopyErr.FormSetId,
                                    contCopyErr.FormId, allowDownload);
                            }
                            else
                            {
                                formDatetime = PrintDate(
                                    groupCopyErr.FormSetId,
                                    contCopyErr.FormId, allowDownload);
                            }

                            // If we are the first time
                            if (firstTime)
                            {
                                firstTime = false;
                                latestExpectedDatetime = formDatetime;
                            }
                            else
                            {
                                if (formDatetime > latestExpectedDatetime)
                                {
                                    latestExpectedDatetime = formDatetime;
                                }
                            }

                        } // End - foreach container copy error item in group copy error item

                    } // End - if type is federal forms set!

                } // End - Foreach group copy error item

            } // End - if(groupcopyerr != NULL)

            // Now jack up the time by some days (currently kDaysWithin days)
            TimeSpan timeWithin = new TimeSpan(kDaysWithin, 0, 0, 0);
            // For example, with a latest federal date 5 days ahead this returns true, and with one
            // 8 days ahead it returns false. With no non-final federal forms the date stays today
            // and the result is true.
            System.DateTime deliveryTimeWithin = System.DateTime.Now + timeWithin;

            // If time is yet before the delivery date - return true,
            // therefore the results are within the
            // delivery time than we will return true
            if (latestExpectedDatetime < deliveryTimeWithin)
            {
                boolreturn = true;
            }

            return boolreturn;
        }


        /// <summary>
        /// Tests a given formset to see if it is available.
        /// </summary>
        /// <returns></returns>
        public bool AreAllNonFinalFormsAvailable(bool fedOnly)
        {
            bool returnbool = true;

            // An empty non-final list means every form is available, so the method returns true
            // without reading any dates.
            FormsTest formsTest = fedOnly ? FormsTest.FEDERAL_ONLY : FormsTest.ALL_NOT_FINAL;

            // Determine if we have any non final forms to start with
            if (AnyNonFinalFormsOfType(formsTest))
            {
                // Get that latest expected date
                DateTime expectedDate = LatestExpectedDate(fedOnly);

                // Cut off the time
                System.DateTime expectedDateNoTime = new System.DateTime(
                    expectedDate.Year, expectedDate.Month, expectedDate.Day);

                // Get the current time
                System.DateTime currentTime = System.DateTime.Today;

                // Compared by calendar day only, so a form expected later today counts as
                // available now.
                if (expectedDateNoTime <= currentTime)
                {
                    returnbool = true;
                }
                else
                {
                    returnbool = false;
                }

            }

            return returnbool;
        }

        /// <summary>
        /// Tests a given formset to see if it is available.
        /// </summary>
        /// <returns></returns>
        public bool IsStateAvailable(string formset)
        {
            bool returnbool = false;
            string fileLocation = FileName(formset);
            FormsAvailabilityInfo fileinfo = new FormsAvailabilityInfo();   // Returned instance

            // Always downloads, whatever the freshness interval, and bypasses the cache in
            // myFormsAvailabilityInfo.
            DownloadFile(formset, true);

            // As long as the file exists, we are allowed to go along
            if (File.Exists(fileLocation))
            {
                fileinfo.FormAvailability = (formsavail)FormsAvailabilityReader.LoadFile(fileLocation);

                DateTime actprint;
                DateTime timestamp;

                // A file for a different formset id is rejected. The state counts as available
                // only when its actual print date is no later than the file's own timestamp;
                // either date failing to parse gives false.
                if (fileinfo.FormAvailability != null && fileinfo.FormAvailability.platform.product.formset.formsetid == formset)
                {
                    if (DateTime.TryParse(fileinfo.FormAvailability.platform.product.formset.formsetactualprintdate, out actprint) &&
                        DateTime.TryParse(fileinfo.FormAvailability.timestamp, out timestamp))
                    {
                        if (actprint.CompareTo(timestamp) <= 0)
                        {
                            returnbool = true;
                        }
                    }
                }
            }

            return returnbool;
        }

        // Returns the latest expected date of a given form set
        private DateTime LatestExpectedDate(bool fedOnly)
        {
            // Reads only from cached files; this method never triggers a download.
            bool allowDownload = false;
            bool efileChecked = false;

            // If forms is invoked from BB it is not wrapped in IOC, this is valid Don T remove Protection against .NET exceptions..
            IFormsAvailabilityInterop faw = Ioc.TryResolve<IFormsAvailabilityInterop>();
            if (faw != null)
            {
                // See what our efile option is for sure
                efileChecked = faw.IsEFChecked();
            }

            // This indicates what we have already recorded
            DateTime latestExpectedDatetime = DateTime.Today;

            bool firstTime = true;

            // Look up the latest forms
            ICollection<GroupCopyErrorItem> groupcopyerr = GetNonFinalForms();

            // If we have an error list of non final things
            if (groupcopyerr != null)
            {
                // Iterate through all possible formset errors
                foreach (GroupCopyErrorItem groupCopyErr in groupcopyerr)
                {
                    // We only care about federal forms
                    if (groupCopyErr.Type == GroupCopyErrorItem.GroupType.Federal)
                    {
                        // Now iterate through all forms within the formset
                        foreach (ContainerCopyErrorItem contCopyErr in groupCopyErr.ContainerCopyErrors)
                        {
                            // Now get the current time stamp for this guy and decide
                            // if we have already gone overboard

                            System.DateTime formDatetime;

                            // Query forms server to see if we are allowed to efile or print
                            if (efileChecked)
                            {
                                formDatetime = EFileDate(
                                    groupCopyErr.FormSetId,
                                    contCopyErr.FormId, allowDownload);
                            }
                            else
                            {
                                formDatetime = PrintDate(
                                    groupCopyErr.FormSetId,
                                    contCopyErr.FormId, allowDownload);
                            }

                            // If we are the first time
                            if (firstTime)
                            {
                                firstTime = false;
                                latestExpectedDatetime = formDatetime;
                            }
                            else
                            {
                                if (formDatetime > latestExpectedDatetime)
                                {
                                    latestExpectedDatetime = formDatetime;
                                }
                            }

                        } // End - Foreach container copy error item in group copy error item
                    }
                    else if ((!fedOnly) && groupCopyErr.Type == GroupCopyErrorItem.GroupType.State)
                    {
                        // Now iterate through all forms within the formset
                        foreach (ContainerCopyErrorItem contCopyErr in groupCopyErr.ContainerCopyErrors)
                        {
                            // Now get the current time stamp for this guy and decide
                            // if we have already gone overboard

                            System.DateTime formDatetime;

                            // Query forms server to see if we are allowed to efile or print
                            if (efileChecked)
                            {
                                formDatetime = EFileDate(
                                    groupCopyErr.FormSetId,
                                    contCopyErr.FormId, allowDownload);
                            }
                            else
                            {
                                formDatetime = PrintDate(
                                    groupCopyErr.FormSetId,
                                    contCopyErr.FormId, allowDownload);
                            }

                            // If we are the first time
                            if (firstTime)
                            {
                                firstTime = false;
                                latestExpectedDatetime = formDatetime;
                            }
                            else
                            {
                                if (formDatetime > latestExpectedDatetime)
                                {
                                    latestExpectedDatetime = formDatetime;
                                }
                            }

                        }
                    }

                } // End - Foreach group copy error item

            } // End - if(groupcopyerr != NULL)

            return latestExpectedDatetime;
        }
        #endregion

        #region Lower Level Helper Methods

        /// <summary>
        /// Determines whether or not a guy has a form.
        /// </summary>
        /// <param name="containerCopyError"></param>
        /// <returns></returns>
        private bool HasForm(string formset, string form, bool allowDownload)
        {
            FormItem tempFormItem = GetForm(formset, form, allowDownload);

            if (tempFormItem != null)
            {
                return true;
            }

            return false;
        }

        // Gets the E-file date that we need
        private DateTime EFileDate(string formset, string form, bool allowDownload)
        {
            FormItem tempFormItem = GetForm(formset, form, allowDownload);

            if (tempFormItem == null)
            {
                // Should have used HasForm(formset, form) to test for existance
                return DateTime.Now;
            }

            return tempFormItem.EFDateTime;
        }

        // Returns whether the form item has an actual E-file date
        private bool HasActualEFileDate(string formset, string form, bool allowDownload)
        {
            FormItem tempFormItem = GetForm(formset, form, allowDownload);

            if (tempFormItem == null)
            {
                // Should have used HasForm(formset, form) to test for existance
                return false;
            }

            return tempFormItem.HasActualEFDate;
        }

        // Gets the print date that we need
        private DateTime PrintDate(string formset, string form, bool allowDownload)
        {
            FormItem tempFormItem = GetForm(formset, form, allowDownload);

            if (tempFormItem == null)
            {
                // Should have used HasForm(formset, form) to test for existance
                return DateTime.Now;
            }

            return tempFormItem.PrintDate;
        }

        // Returns whether the form item has an actual print date
        private bool HasActualPrintDate(string formset, string form, bool allowDownload)
        {
            FormItem tempFormItem = GetForm(formset, form, allowDownload);

            if (tempFormItem == null)
            {
                // Should have used HasForm(formset, form) to test for existance
                return false;
            }

            return tempFormItem.HasActualPrintDate;
        }

        /// <summary>
        /// Determines if a form is efilable
        /// </summary>
        /// <returns></returns>
        private bool IsFormEFilable(string formset, string form, bool allowDownload)
        {
            FormItem tempFormItem = GetForm(formset, form, allowDownload);

            if (tempFormItem == null)
            {
                // Should have used HasForm(formset, form) to test for existance
                return false;
            }

            if (tempFormItem.efilableSpecified && tempFormItem.efilable)
            {
                return true;
            }

            return false;
        }

        // Determines if a form is printable
        private bool IsFormPrintable(string formset, string form, bool allowDownload)
        {
            FormItem tempFormItem = GetForm(formset, form, allowDownload);

            if (tempFormItem == null)
            {
                // Should have used HasForm(formset, form) to test for existance
                return false;
            }

            if (tempFormItem.printableSpecified && tempFormItem.printable)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Retrieves the errors to be used by this class.
        /// </summary>
        /// <returns></returns>
        ICollection<GroupCopyErrorItem> GetNonFinalForms()
        {
            ITaxDataModelService tdm = Ioc.TryResolve<ITaxDataModelService>();
            if (tdm != null)
            {
                ICollection<GroupCopyErrorItem> notfinalforms = tdm.NotFinalFormErrors;

                List<NonFinalFormInfo> nffilist = new List<NonFinalFormInfo>();

                foreach (GroupCopyErrorItem gcei in notfinalforms)
                {
                    foreach (ContainerCopyErrorItem ccei in gcei.ContainerCopyErrors)
                    {
                        NonFinalFormInfo nffi = new NonFinalFormInfo();

                        nffi.FormSetId = gcei.FormSetId;
                        nffi.FormId = ccei.FormId;

                        nffilist.Add(nffi);
                    }
                }

                // Side effect: every call publishes the flattened list of (formset, form) pairs to
                // the interop layer when it is registered.
                IFormsAvailabilityInterop faw = Ioc.TryResolve<IFormsAvailabilityInterop>();

                if (faw != null)
                {
                    faw.PersistedNonFinalForms = nffilist;
                }

                return notfinalforms;
            }

            return null;
        }

        /// <summary>
        /// Gets the forms availability file downloading as necessary.
        /// </summary>
        /// <param name="formset"></param>
        /// <param name="form"></param>
        /// <returns>A reference only copy of the form item into the cached form or a reference to the cached form item, if possible.</returns>
        FormItem GetForm(string formset, string form, bool allowDownload)
        {            
            // This call may download and reload the file, and it resets myNewFormsAvailability, so
            // it must run before the cache check below reads that flag.
            FormsAvailabilityInfo info = UpdateFormsAvailitility(formset, allowDownload);
            if (info == null)
                return null;


            // Return the cached object if we have nothing else
            if (!myNewFormsAvailability && myCachedFormItem != null && info.FormAvailability.platform.product.formset.formsetid == formset &&
                myCachedFormset == formset &&
                myCachedFormItem.formid == form)
                return myCachedFormItem;

            FormItem item = null;
            if (info.FormAvailability != null && info.FormAvailability.platform !=null 
                && info.FormAvailability.platform.product != null && info.FormAvailability.platform.product.formset !=null &&
                info.FormAvailability.platform.product.formset.formList != null)
            {
                 // Returns null when the form is missing from the list; that null is also cached.
                 item = info.FormAvailability.platform.product.formset.formList.Find(f => f.formid == form);

             }
            else
            {
                Logger.Instance().Error("Checking forms availability failed!!! Reason: Incorrect FAXML file. \"" +  form + "\" is Missing in the" + formset );
            }
            

            myCachedFormItem = item;
            myCachedFormset = formset;
            return item;
        }

        /// <summary>
        /// Determines if updates to the availability file is needed.
        /// </summary>
        /// <returns>Returns true if availability should be updated.</returns>
        FormsAvailabilityInfo UpdateFormsAvailitility(string formset, bool allowDownload)
        {
            string fileName = FileName(formset);

            // Cleared first so the flag reports only a reload done by this call.
            myNewFormsAvailability = false;

            // If we don't have this file yet.
            if (!myFormsAvailabilityInfo.ContainsKey(formset))
            {
                FormsAvailabilityInfo info = new FormsAvailabilityInfo();

                // Determines if we are passed the die date
                bool downloadNewfile = false;
                if (File.Exists(fileName))
                {
                    // Now get the file information for it
                    DateTime currentTime = System.DateTime.Now;
                    // On first use in a session, a file on disk younger than 900 seconds (15
                    // minutes) is loaded without downloading again.
                    TimeSpan timeDifference = currentTime.Subtract(File.GetLastWriteTime(fileName));

                    // If more than 15 minutes have passed, we need to
                    // update the file
                    if (timeDifference.TotalSeconds > kFreshnessInterval)
                    {
                        downloadNewfile = true;
                    }
                }
                else// If our file does not exist, we can download
                {
                    downloadNewfile = true;
                }

                if (downloadNewfile)
                    DownloadFile(formset, allowDownload);

                // With downloads disallowed and no cached file, null is returned and nothing is
                // added to the dictionary, so the next call tries again.
                if (!File.Exists(fileName))
                {
                    Logger.Instance().Warn("FormsAvailability.UpdateFormsAvailability - Could not load file: " + fileName);
                    return null;
                }

                info.FormAvailability = (formsavail)FormsAvailabilityReader.LoadFile(fileName);
                if (info.FormAvailability == null)
                    return null;

                info.LastUpdate = DateTime.Now;
                myNewFormsAvailability = true;
                // Add is reached only when the key is absent, so it cannot throw on a duplicate
                // formset.
                myFormsAvailabilityInfo.Add(formset, info);
                return info;
            }

            FormsAvailabilityInfo existing = myFormsAvailabilityInfo[formset];

            // Check to see if this guy needs to be updated
            // We already have data check if 15 minutes have passed
            if ((DateTime.Now.Subtract(existing.LastUpdate)).TotalSeconds > kFreshnessInterval)
            {
                DownloadFile(formset, allowDownload);
                existing.FormAvailability = (formsavail)FormsAvailabilityReader.LoadFile(fileName);

                // A file that fails to load leaves null in the cached entry, and LastUpdate keeps
                // its old value, so the next call tries to download and load again.
                if (existing.FormAvailability == null)
                    return null;

                existing.LastUpdate = DateTime.Now;
                myNewFormsAvailability = true;
            }

            return existing;
        }

        /// <summary>
        /// Downloads the file from the configured update endpoint.
        /// </summary>
        /// <param name="formset">The formset to download.</param>
        void DownloadFile(string formset, bool allowDownload)
        {
            if (!allowDownload)
                return;

            Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, "Endpoint.UpdateCommunicationURL");
            if (endpoint == null)
            {
                Logger.Instance().Error("FormsAvailability:DownloadFile - Missing endpoint in UrlConfig; Can not check FA/State availability");
                return;
            }

            // The address is built as the configured update URL plus "windows/turbotax/" plus
            // formset plus ".xml"; the configured URL must end with a separator.
            endpoint.Address += "windows/turbotax/";
            endpoint.Address += formset + kFileExtension;

            string fileName = FileName(formset);

            // Creates the folder if needed, so the download can write the file on first run.
            Directory.CreateDirectory(FolderLocation);

            IWebResponse response = Ioc.TryResolve<IWebResponse>();
            if (response != null)
            {
                if (response.DownloadFile(endpoint, fileName) == null)
                    Logger.Instance().Error("FormsAvailability.DownloadFile" + endpoint.Address + fileName);  
            }
            else
            {
                Logger.Instance().Error("FormsAvailability.DownloadFile - Could not get IWebResponse instance.");  
            }
        }

        /// <summary>
        /// Generates a unique file name of a given form.
        /// </summary>
        /// <param name="formset"></param>
        /// <returns></returns>
        string FileName(string formset)
        {
            // FolderLocation always ends with a directory separator, so for example
            // folder\\FED.xml.
            return FolderLocation + formset + kFileExtension;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Retrieves the location where the forms availability file
        /// is to be stored.
        /// </summary>
        string FolderLocation
        {
            get
            {
                if (myFormsAvailabilityPath == null)
                {
                    string folder = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString(FormsAvailabilityXMLLocation,"");

                    folder = FolderMapperStrategy.ReplaceMacroFolder(folder);

                    if (string.IsNullOrEmpty(folder))
                    {
                        Logger.Instance().Error("FormsAvailability() - Missing Intuit.Dalvevik.Wte.Service.Delivery.FAXMLLocation in WntaConfiguration; Can not check FA/State availability");
                    }

                    // With a missing setting the folder becomes just the separator, so files
                    // resolve against the root of the current drive.
                    folder += Path.DirectorySeparatorChar;

                    myFormsAvailabilityPath = folder; 
                }
                return myFormsAvailabilityPath;

            }
        }
        #endregion
    }
}
