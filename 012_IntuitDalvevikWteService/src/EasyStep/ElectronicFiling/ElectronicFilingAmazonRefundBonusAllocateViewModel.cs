using System;
using System.Windows;
using System.Windows.Input;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Service.Constants;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.Help;
using Intuit.Dalvevik.Wte.Service.Interview;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
    /// <summary>
    /// Drives the refund-to-gift-card slider: snaps amounts to the bonus increment, splits the
    /// refund between bank and card, and picks a frame of a 12-image card sprite.
    /// </summary>
    public class ElectronicFilingAmazonRefundBonusAllocateViewModel : ViewModelBase
    {
        /// <summary>
        /// Last slider direction; Still only until the first move, after which it keeps the last
        /// real direction.
        /// </summary>
        enum DirectionTracker
        {
            Left = 0,
            Right,
            Still
        }
        private IAmazonRefundBonusService myRefundService;

        private double myFederalRefund;
        private double myMaxBonusAllocation;
        private double myMaxBonusAllocationLimit;
        private double myBonusAllocationIncrement;
        private double myBonusPercentage;
        private string myRefundHyperHelpId;

        private double myChosenAllocation;
        private double myBonusAmount;
        private double myGiftCardAmount;
        private double myBankAmount;
        private bool myIsChosenAllocationAmountMax;

        private double myPreviousSliderValue;
        private double mySliderValue;
        private int mySpriteImageIndex;

        private double myPartitions;
        private double myPartitionSize;
        private DirectionTracker myDirectionTracker;

        private RelayCommand<string> myActionCommand;

        //
        // Constructor
        //
        public ElectronicFilingAmazonRefundBonusAllocateViewModel()
        {
            // Designer gets fixed sample values; at runtime the service supplies them.
            if (IsInDesignMode)
            {
                BuildDesignData();
            }
            else
            {
                BuildRefundBonusData();
            }
        }

        //
        // Build data from the App server/cached data
        //
        private void BuildRefundBonusData()
        {
            myRefundService = Intuit.Dalvevik.Map.Factory.Ioc.TryResolve<IAmazonRefundBonusService>();
            // Without the service every amount stays zero and InitAllocator never runs, so the
            // partitions stay unset.
            if (myRefundService != null)
            {
                FederalRefund = myRefundService.FederalRefund;
                // Fixed here rather than read from the service.
                MaxBonusAllocationLimit = 10000;
                MaxBonusAllocation = myRefundService.MaxBonusAllocation;
                BonusAllocationIncrement = myRefundService.BonusAllocationIncrement;
                BonusPercentage = myRefundService.BonusPercentage;
                RefundHyperHelpId = myRefundService.HyperHelpId;
                // Must run after the values above are set, since it divides by the increment and
                // reads the maximum.
                InitAllocator();
            }
        }

        //
        // Build design time data
        //
        private void BuildDesignData()
        {
            FederalRefund = 1000;
            MaxBonusAllocation = 9500;
            BonusAllocation = 350;
            MaxBonusAllocationLimit = 10000;
            BonusAllocationIncrement = 10;
            BonusPercentage = 7;
            RefundHyperHelpId = "";
            SpriteImageIndex = 0;
            SliderValue = 100;
            IsChosenAllocationAmountMax = true;
        }

        #region properties

        public double FederalRefund
        {
            // a refund amount from the TTXDatabase.oRefundLocal_Scalar object
            get
            {
                return myFederalRefund;
            }
            set
            {
                myFederalRefund = value;
                OnPropertyChanged("FederalRefund");
            }
        }

        public double BonusAllocation
        {
            // a value from the user profile [amazonrefund_bonusAllocation]
            get
            {
                // Reads and writes go straight to the service, so the stored value is the profile
                // value; with no service it reads 0 and writes are dropped.
                if (myRefundService != null)
                {
                    return myRefundService.BonusAllocation;
                }
                return 0;
            }
            set
            {
                if (myRefundService != null)
                {
                    myRefundService.BonusAllocation = value;
                }
                OnPropertyChanged("BonusAllocation");
            }
        }

        public double MaxBonusAllocation
        {
            // a refund amount rounded to the nearest amazon value
            get
            {
                return myMaxBonusAllocation;
            }
            set
            {
                myMaxBonusAllocation = value;
                OnPropertyChanged("MaxBonusAllocation");
            }
        }

        public double MaxBonusAllocationLimit
        {
            get
            {
                return myMaxBonusAllocationLimit;
            }
            set
            {
                myMaxBonusAllocationLimit = value;
                OnPropertyChanged("MaxBonusAllocationLimit");
            }
        }

        public double BonusAllocationIncrement
        {
            // a value from the data feed amazonrfn_bonusincrement
            get
            {
                return myBonusAllocationIncrement;
            }
            set
            {
                myBonusAllocationIncrement = value;
                OnPropertyChanged("BonusAllocationIncrement");
            }
        }

        public double BonusPercentage
        {
            // a value from the data feed amazonrfn_bonuspercent
            get
            {
                return myBonusPercentage;
            }
            set
            {
                myBonusPercentage = value;
                OnPropertyChanged("BonusPercentage");
            }
        }

        public string RefundHyperHelpId
        {
            // a value from the data feed amazonRefund_HyperLink_HelpID
            get
            {
                return myRefundHyperHelpId;
            }
            set
            {
                myRefundHyperHelpId = value;
                OnPropertyChanged("RefundHyperHelpId");
            }
        }

        public double ChosenAllocation
        {
            get
            {
                return myChosenAllocation;
            }
            set
            {
                myChosenAllocation = value;
                OnPropertyChanged("ChosenAllocation");
            }
        }

        public double BonusAmount
        {
            get
            {
                return myBonusAmount;
            }
            set
            {
                myBonusAmount = value;
                OnPropertyChanged("BonusAmount");
            }
        }

        public double GiftCardAmount
        {
            get
            {
                return myGiftCardAmount;
            }
            set
            {
                myGiftCardAmount = value;
                OnPropertyChanged("GiftCardAmount");
            }
        }

        public double BankAmount
        {
            get
            {
                return myBankAmount;
            }
            set
            {
                myBankAmount = value;
                OnPropertyChanged("BankAmount");
            }
        }

        public bool IsChosenAllocationAmountMax
        {
            // used by the the data binding, allows hide of the bonus refund due to it being the max amount (done in UI per design)
            get
            {
                return myIsChosenAllocationAmountMax;
            }
            set
            {
                myIsChosenAllocationAmountMax = value;
                OnPropertyChanged("IsChosenAllocationAmountMax");
            }
        }

        public double SliderValue
        {
            get { return mySliderValue; }
            set
            {
                // Stored before OnSliderValueChanged, which updates the shown amounts and sprite
                // on every set, including programmatic ones.
                mySliderValue = value;
                OnSliderValueChanged(mySliderValue);
                OnPropertyChanged("SliderValue");
            }
        }

        public int SpriteImageIndex
        {
            // I set this after reset. Very specific range. Range: 0 - 11
            get { return mySpriteImageIndex; }
            set
            {
                mySpriteImageIndex = value;
                OnPropertyChanged("SpriteImageIndex");
            }
        }
        #endregion

        //
        // Init the logic for a bonuse allocation and store it to the user profile
        //
        private void InitAllocator()
        {
            myDirectionTracker = DirectionTracker.Still;

            // an initial value for the allocator. The inital value has a special rule because the slider value it
            // presents initalizes lower than the stored initial value, and therefore the initial value is "wrong"
            double initialBonusAllocation = CalculateInitialBonusAllocation();

            // initial the slider to the initial value. Any reset of the allocation value is prior to this point.
            SliderValue = initialBonusAllocation;

            // partition amount. This indicates how many scenes there are in the card
            myPartitions = 4;
            // Default when fewer than two partitions fit; the amounts are then never shown or
            // stored here.
            myPartitionSize = BonusAllocationIncrement;

            // confirm the number of partitions requires at least 2 noneleft over base, defaulted to 4. If the funds don't support 4 partitions
            // thats ok, but less partitions > single bonus increment are not usable, so we will not allow that
            double numberPartitions = MaxBonusAllocation / BonusAllocationIncrement;
            if (myPartitions > numberPartitions)
            {
                myPartitions = numberPartitions;
            }

            if (myPartitions > 1)
            {
                // the size of a partition
                myPartitionSize = (MaxBonusAllocation / myPartitions);

                int direction;
                // moving one way or the other becomes a jump in the sprite partition amount. There are special cases
                // as we intermittently leave partition amounts with larger then normal partition change amounts, which
                // is why i inspect below. This removes the potential for a sprite jump as we divide
                if (myPartitionSize % BonusAllocationIncrement > (BonusAllocationIncrement / 2))
                {
                    direction = 1;
                }
                else if (myPartitionSize % BonusAllocationIncrement < (BonusAllocationIncrement / 2))
                {
                    direction = -1;
                }
                else
                {
                    // this is an estimation to clean up 50/50 results (thats exactly half of the bonus increment). Because the normalization brings it
                    // up, we are always going to do this when we are 50/50
                    // - when it falls at the lower end, we decriment
                    // - otherwise the default action is to increment
                    if (MaxBonusAllocation <= (BonusAllocationIncrement * 5))
                    {
                        direction = -1;
                    }
                    else
                    {
                        direction = 1;
                    }
                }

                // adjust the partition size to the increment by which we jump
                if (direction == 1)
                {
                    myPartitionSize = NormalizeAmount(myPartitionSize + BonusAllocationIncrement);
                }
                else if (direction == -1)
                {
                    myPartitionSize = NormalizeAmount(myPartitionSize);
                }

                // divide again according to the partition size and have it reflect the number of partitions. This is where the diffence in use of
                // partitions appears, and can overflow the max partition amount the funds can support. Clean up here to limit the partitions by 1
                while (myPartitionSize * myPartitions > MaxBonusAllocation)
                {
                    myPartitions -= 1;
                }

                // update the values we need to display, stored bonus and our animation
                ShowAmount(initialBonusAllocation);
                // Runs after the partitions are final, so this frame is correct and replaces the
                // one set when SliderValue was assigned.
                AnimateCardImage(initialBonusAllocation);
                // Writes the starting value back to the profile, so opening the screen saves an
                // allocation even without user input.
                BonusAllocation = initialBonusAllocation;
            }
        }

        //
        // calculates a consistant and respectfull initial bonus allocation
        //
        private double CalculateInitialBonusAllocation()
        {
            // Starts at a quarter of the max, rounded down to the increment: max 9500 and
            // increment 10 give 2375 -> 2370.
            double initialBonusAllocation = NormalizeAmount(MaxBonusAllocation * 0.25);
            if (initialBonusAllocation == 0)
            {
                // if we can allocate at least the increment, allocate it
                initialBonusAllocation = BonusAllocationIncrement;
            }

            // look to see if we have any preset bonus. If so, we will grab it to display
            double existingBonus = 0;
            if (myRefundService != null)
            {
                existingBonus = myRefundService.BonusAllocation;
            }

            if (existingBonus == 0)
            {
                // if there is nothing saved in the profile use the initial value
                return initialBonusAllocation;
            }

            // Saved values above the current max are dropped in favour of the default; any other
            // nonzero saved value is kept unchanged.
            if (existingBonus > MaxBonusAllocation)
            {
                // if the saved value is greater then the max bonus, it breaks the app from the UX layer, we use the oringal initial
                // amount to avoid that
                return initialBonusAllocation;
            }

            return existingBonus;
        }

        //
        // execution of slider change, based on a value
        //
        private void OnSliderValueChanged(double newSliderValue)
        {
            // set the direction tracking information based on which way we are moving the slider
            if (newSliderValue > myPreviousSliderValue)
            {
                myDirectionTracker = DirectionTracker.Right;
            }
            else if (newSliderValue < myPreviousSliderValue)
            {
                myDirectionTracker = DirectionTracker.Left;
            }

            // Equal values keep the previous direction instead of going Still.
            myPreviousSliderValue = newSliderValue;

            // get the normalized amount bassed on the slider and check it
            double bonusAmount = NormalizeAmount(newSliderValue);
            if (bonusAmount == 0)
            {
                // Keeps the displayed amount from reading 0 while the slider is above zero but
                // below one increment; only an exact 0 shows 0.
                if (myDirectionTracker == DirectionTracker.Right || newSliderValue > 0)
                {
                    // ensure that we display, and animate correctly when we are near zero and we are intending to move right
                    bonusAmount = BonusAllocationIncrement;
                }
            }

            ShowAmount(bonusAmount);
            // Animates from the raw slider value, not the snapped amount.
            AnimateCardImage(newSliderValue);
        }

        //
        // snap to an allocation amount, normalize and cal. image animation
        //
        public void OnSliderValueChangeCompleted(double finalSliderValue)
        {
            // set the direction tracking information based on which way we are moving the slider
            if (myPreviousSliderValue != finalSliderValue)
            {
                // The UC calls this on every non-drag change too, so a direction is recorded here
                // even when ValueChanged did not set one.
                myDirectionTracker = (myPreviousSliderValue > finalSliderValue) ? DirectionTracker.Left : DirectionTracker.Right;
                myPreviousSliderValue = finalSliderValue;
            }

            // align the bonus to the nearest interval on change completion
            double finalAllocation = SnapTo(finalSliderValue);

            // animate the card to the correct spot
            AnimateCardImage(finalSliderValue);

            // assign the bonus
            BonusAllocation = finalAllocation;
        }

        //
        // check to see if the selected amount is the same as the max amount
        //
        private bool IsMaxBonusAllocationAmountSelectedInSlider()
        {
            bool isSelectedAmountMax = false;

            // Exact double equality; it holds when the snapped amount equals the max, which needs
            // a max that is a multiple of the increment.
            if (ChosenAllocation == MaxBonusAllocation)
            {
                isSelectedAmountMax = true;
            }

            return isSelectedAmountMax;
        }

        //
        // finalize the bonus allocation, snap to a staggered direction in the partition direction tracker
        //
        private double SnapTo(double amount)
        {
            double sliderAmount = NormalizeAmount(amount);

            if (sliderAmount > 0)
            {
                if (myDirectionTracker == DirectionTracker.Left)
                {
                    // Moving left within the lowest tenth of an increment drops one more step:
                    // increment 10, value 2371 gives 2360.
                    if (amount % BonusAllocationIncrement <= (BonusAllocationIncrement * 0.1))
                    {
                        sliderAmount -= BonusAllocationIncrement;
                    }
                }
                else
                {
                    // Moving right within the top tenth goes up a step: 2379 gives 2380. This can
                    // go past the max when the slider is near it.
                    if (amount % BonusAllocationIncrement >= (BonusAllocationIncrement * 0.9))
                    {
                        sliderAmount += BonusAllocationIncrement;
                    }
                }
            }
            else if (amount > 0)
            {
                sliderAmount = BonusAllocationIncrement;
            }

            ShowAmount(sliderAmount);
            return sliderAmount;
        }

        //
        // based on a shown amount, display the values respectfully
        //
        private void ShowAmount(double sliderAmount)
        {
            ChosenAllocation = sliderAmount;

            // Example: 2370 at 7 percent gives 165.9, rounded down to 165, for a card of 2535.
            BonusAmount = Math.Floor(((ChosenAllocation * BonusPercentage) / 100));  // bonus amount, rounded down to whole units
            GiftCardAmount = ChosenAllocation + BonusAmount;
            // Can be negative when the allocation exceeds the federal refund; nothing here limits
            // it.
            BankAmount = FederalRefund - ChosenAllocation;

            // check to see if we display the bonus. This is confirmed every time we show an amount
            IsChosenAllocationAmountMax = IsMaxBonusAllocationAmountSelectedInSlider();
        }

        //
        // animate the card based on the sliders position on the mile stones of relase and orientation
        //
        private void AnimateCardImage(double amount)
        {
            // actual point to point image work
            double calculatedAmount = 0;
            // the size of an individual animation image
            double imageSize = 150;
            // total amount of animation images available
            int imageIndex = 12;

            if ((amount == 0))
            {
                calculatedAmount = 0;
            }
            else if ((amount == MaxBonusAllocation))
            {
                // pin the max image
                calculatedAmount = 1650;
            }
            else
            {
                double brakdown = Math.Floor((amount / myPartitionSize));
                // Below the first partition the second frame is still shown so a nonzero amount
                // never looks empty.
                if (brakdown == 0)
                {
                    brakdown = 1;
                }
                else if (myDirectionTracker == DirectionTracker.Left)
                {
                    if (amount < myPartitionSize)
                    {
                        // Moving left below one partition leaves the current frame as is.
                        return;
                    }
                }
                else if (myDirectionTracker == DirectionTracker.Right)
                {
                    // we cannot go to the next partition untill we are atleast a half step over it. this keeps a snappy
                    // pattern in the imaging, and does not let us see popping uneven images from bad rerouting. In this case return
                    // until we are mid way up throug, unless we are one increment away from hitting the next partition, that
                    // we will intentionally return to cause the snap to a partition and not considerd a popping image
                    if (
                        (amount >= BonusAllocationIncrement && amount < myPartitionSize)
                        ||
                        (amount > myPartitionSize && (amount % BonusAllocationIncrement) > (BonusAllocationIncrement * 0.1))
                        )
                    {
                        // An early return keeps the previous frame; only Right movements are held
                        // back this way.
                        return;
                    }
                }

                // max brakdown must stay below the number of partitions
                if (brakdown >= myPartitions)
                {
                    return;
                }

                // calculate the number of partitions we are passed and hit the correct vpartition sprite image based on the index
                if (myPartitions == 1)
                {
                    // pin at 1 = full page image
                    calculatedAmount = 1650;
                }
                else if (myPartitions == 2)
                {
                    // Frame steps per partition count: 2 -> 6 frames, 3 -> 3, 4 -> 2, more -> 1,
                    // each 150 wide.
                    calculatedAmount = brakdown * 900;
                }
                else if (myPartitions == 3)
                {
                    calculatedAmount = brakdown * 450;
                }
                else if (myPartitions == 4)
                {
                    calculatedAmount = brakdown * 300;
                }
                else
                {
                    calculatedAmount = brakdown * 150;
                }
            }

            // determine exactly which index will be used, this is a simple divisions
            double spriteIndex = Math.Floor((calculatedAmount / imageSize));

            // overflow rules
            if (spriteIndex < 0)
            {
                spriteIndex = 0;
            }
            // Limits the index to 0-11 for larger partition counts.
            if (spriteIndex > (imageIndex - 1))
            {
                spriteIndex = (imageIndex - 1);
            }

            // set the image index per sprite image
            SpriteImageIndex = (int)spriteIndex;
        }

        //
        // Command binding support
        //
        public ICommand ActionCommand
        {
            get
            {
                if (myActionCommand == null)
                {
                    myActionCommand = new RelayCommand<string>((o) =>
                    {
                        ExecuteAction((string)o);
                    });
                }
                return myActionCommand;
            }
        }

        //
        // Action Command Handler
        //
        private void ExecuteAction(string param)
        {
            if (Logger.Instance().IsTraceEnabled())
            {
                Logger.Instance().Trace(string.Format("Execute Action: {0}", param));
            }

            if (param == "HowItWorks")
            {
                DisplayHelpEventArgs e = new DisplayHelpEventArgs()
                {
                    Type = HelpType.HyperHelp,
                    ScreenId = RefundHyperHelpId,
                    PopupHelp = true
                };

                EventMediator.Publish(DisplayHelp.DisplayHelpNotification, this, e);
            }
            else if (param == "Back")
            {
                IInterview myInterview = Ioc.Resolve<IInterview>();
                // 1004 and 1005 are result codes the interview reads for Back and Continue; their
                // meaning is set by the interview.
                myInterview.SetUserControlResultCode(ResultCodes.kEPRC_Back);
            }
            else if (param == "Continue")
            {
                IInterview myInterview = Ioc.Resolve<IInterview>();
                myInterview.SetUserControlResultCode(ResultCodes.kEPRC_Done);
            }
            else if (param == "Change")
            {
                // the amazon buystuff flow is started the first time through the file, but must be initiated again in the event
                // that the customer changes their alocation information and wants to confirm and order again. This
                // clears the bonus allocation to indicate to the flow that they require it to start over
                BonusAllocation = 0;

                IInterview myInterview = Ioc.Resolve<IInterview>();
                myInterview.SetUserControlResultCode(ResultCodes.kEPRC_Done);
            }
        }

        //
        // Normalizes the given amount to data interval instead of arbitrary amounts
        //
        public double NormalizeAmount(double amount)
        {
            // normalize the data increment
            if (amount < BonusAllocationIncrement)
            {
                // if the amount is less then the defined increment, return 0, it indicates we should not be using it for anything
                return 0;
            }

            // Rounds down to a whole increment: 2375 with increment 10 gives 2370. An increment of
            // 0 keeps the amount as it is.
            return BonusAllocationIncrement == 0 ? amount : amount - (amount % BonusAllocationIncrement);
        }
    }
    // end class ElectronicFilingAmazonRefundBonusAllocateViewModel
}
