/*
 * Offers a choice between adding a bank and adding a card, shown as two content buttons side by
 * side in one section. The constructor wraps a new MBAddAccountChooseForm and builds that section.
 * Each button's Command wrapper runs SwitchBankCommand or SwitchCardCommand, read from the field
 * at click time, and does nothing while that command is unset.
 */
using Dorladex.Models;

namespace Dorladex.Controls.Specialized
{
    internal class AddAccountChooseForm : Control<MBAddAccountChooseForm>
    {
        #region Properties

        /// <summary>
        /// Run by the bank button. It may be assigned before or after construction, because
        /// OnSwitchBankClicked reads the field on each click.
        /// </summary>
        private ICommand switchBankCommand;

        public ICommand SwitchBankCommand
        {
            get
            {
                return switchBankCommand;
            }

            set
            {
                if (switchBankCommand != value)
                {
                    switchBankCommand = value;
                    OnPropertyChanged("SwitchBankCommand");
                }
            }
        }

        /// <summary>
        /// Run by the card button, read on each click in the same way as SwitchBankCommand.
        /// </summary>
        private ICommand switchCardCommand;

        public ICommand SwitchCardCommand
        {
            get
            {
                return switchCardCommand;
            }

            set
            {
                if (switchCardCommand != value)
                {
                    switchCardCommand = value;
                    OnPropertyChanged("SwitchCardCommand");
                }
            }
        }
        #endregion

        #region Construction and Destruction

        public AddAccountChooseForm() : base(new MBAddAccountChooseForm())
        {
            InitializeTheme();
        }
        #endregion

        #region Form Methods

        /// <summary>
        /// Lays out one horizontal row: a star of 1, the bank button 130 wide, a gap of 20, the
        /// card button 130 wide, and another star of 1. The two equal stars share the leftover
        /// width, which centers the pair. For a row 400 wide, 400 - 280 = 120, leaving 60 on each
        /// side.
        /// </summary>
        private void AddChoices()
        {
            // Top level grid
            var grid = new HorizontalGrid();

            // Bank command button
            var bankButton = new Button(MBButtonStyle.Content)
            {
                BackgroundColor = Colors.ButtonLightGrayBackground,
                BackgroundPressColor = Colors.ButtonLightGrayPressBackground,
                Command = new Command(OnSwitchBankClicked),
                BorderThickness = MBThickness.Empty,
                Padding = new MBThickness(12, 22, 12, 22)
            };

            var bankContentGrid = new VerticalGrid();

            bankContentGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView
            {
                Image = new MBImage("Images/command_bank"),
                ImageColor = Colors.BlackText,
            });

            bankContentGrid.Add(MBGridSizing.Fixed, 3);

            bankContentGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
            {
                Font = Fonts.FontNormal,
                Text = Resources.Strings.CommandAddBankLong,
                TextAlignment = MBTextAlignment.Center,
                TextColor = Colors.BlackText,
                TextFlow = MBTextFlow.WordWrap
            });

            // The image-and-label grid becomes the content of the bank button, which uses the
            // Content style.
            bankButton.AddControlView(bankContentGrid);

            grid.Add(MBGridSizing.Star, 1);
            grid.Add(MBGridSizing.Fixed, MBGridAlignment.Start, 130, bankButton);
            grid.Add(MBGridSizing.Fixed, 20);

            // Card command button
            var cardButton = new Button(MBButtonStyle.Content)
            {
                BackgroundColor = Colors.ButtonLightGrayBackground,
                BackgroundPressColor = Colors.ButtonLightGrayPressBackground,
                Command = new Command(OnSwitchCardClicked),
                BorderThickness = MBThickness.Empty,
                Padding = new MBThickness(10, 10, 10, 10)
            };

            var cardContentGrid = new VerticalGrid();

            cardContentGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView
            {
                Image = new MBImage("Images/command_card"),
                ImageColor = Colors.BlackText,
            });

            cardContentGrid.Add(MBGridSizing.Fixed, 7);

            cardContentGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new Label
                                                   {
                                                       Font = Fonts.FontNormal,
                                                       Text = Resources.Strings.CommandAddCardLong,
                                                       TextAlignment = MBTextAlignment.Center,
                                                       TextColor = Colors.BlackText,
                                                       TextFlow = MBTextFlow.WordWrap
                                                   });

            // The card button gets the same structure, with a spacer of 7 between image and label
            // instead of 3.
            cardButton.AddControlView(cardContentGrid);

            grid.Add(MBGridSizing.Fixed, MBGridAlignment.Start, 130, cardButton);
            grid.Add(MBGridSizing.Star, 1);

            AddControl(grid);
            View.AddSection(grid.View);
        }
        #endregion

        #region Event handlers

        private void OnSwitchBankClicked()
        {
            ExecuteCommand(switchBankCommand);
        }

        private void OnSwitchCardClicked()
        {
            ExecuteCommand(switchCardCommand);
        }

        /// <summary>
        /// Passes a null parameter and does nothing when the command is unset.
        /// </summary>
        private void ExecuteCommand(ICommand command)
        {
            command?.Execute(null);
        }
        #endregion

        #region Theme Implementation

        private void InitializeTheme()
        {
            AddChoices();
        }
        #endregion
    }
}
