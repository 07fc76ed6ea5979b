/*
 * Describes one progress notification, in which an empty prompt signals that progress has
 * finished. The Prompt setter keeps Complete in step with the text, so whichever of the two is
 * assigned last decides the value.
 */
namespace Intuit.Dalvevik.Map.UI
{
    using System;

    public class ProgressEventArgs : System.EventArgs
    {
        private string myPrompt = string.Empty;

        /// <summary>
        /// Without an id or prompt, this instance announces completion: Complete is true and Prompt
        /// is the empty string.
        /// </summary>
        public ProgressEventArgs()
        {
            this.Complete = true;
            this.Manual = false;
        }

        public ProgressEventArgs(string id)
        {
            this.Id = id;
            // Assigning the empty prompt also sets Complete to true, so an id-only notification
            // reads as finished.
            this.Prompt = string.Empty;
            this.Manual = false;
        }

        public ProgressEventArgs(string id, string prompt)
        {
            this.Id = id;
            this.Prompt = prompt;
            this.Manual = false;
        }

        public ProgressEventArgs(string id, string prompt, int currentIncrement, int totalIncrements)
        {
            this.Id = id;
            this.Prompt = prompt;
            this.CurrentIncrement = currentIncrement;
            this.TotalIncrements = totalIncrements;
            this.Manual = false;
        }

        public ProgressEventArgs(string id, string prompt, int currentIncrement, int totalIncrements, bool manual)
        {
            this.Id = id;
            this.Prompt = prompt;
            this.CurrentIncrement = currentIncrement;
            this.TotalIncrements = totalIncrements;
            this.Manual = manual;
        }

        /// <summary>
        /// Complete follows the prompt, so a null or empty prompt makes it true even when a
        /// transition is requested.
        /// </summary>
        public ProgressEventArgs(string id, string prompt, bool useTransition)
        {
            this.Id = id;
            this.Prompt = prompt;
            this.UseTransition = useTransition;
            this.Manual = false;
        }

        public bool UseTransition { get; set; }

        public string Id { get; set; }

        public bool Complete { get; set; }

        public string Prompt 
        { 
            get
            {
                return this.myPrompt;
            }

            set
            {
                // Null is stored as given, so Prompt can return null after an explicit null
                // assignment, while Complete then reads true.
                this.myPrompt = value;
                if (string.IsNullOrEmpty(this.myPrompt))
                {
                    this.Complete = true;
                }
                else
                {
                    this.Complete = false;
                }
            }
        }

        public int TotalIncrements { get; set; }

        public int CurrentIncrement { get; set; }

        public bool CanCancel { get; set; }

        public bool Manual { get; set; }
    }
}
