/*
 * Builds one game card in the game picker: the constructor takes a dynamic game record, binds its
 * localized title, shows only the open, closed and both radio buttons that the record allows, and
 * checks the first visible one. UpdateLastPlayed then fills the high score and last-played date
 * for the selected mode, and runs again whenever a radio button is checked. The start button sends
 * the game id and the chosen mode to the hand interface, so SetHandInterface must be called before
 * it is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using dravafen.hand.ui.win.helpers;
using dravafen.hand.interfaces;


namespace dravafen.hand.ui.win.viewcontrols
{
    /// <summary>
    /// Interaction logic for GameSelector.xaml
    /// </summary>
    public partial class GameSelector : UserControl
    {


        /// <summary>
        /// Set only by SetHandInterface; until then it is null.
        /// </summary>
        private ISharedLibraryInterface HandInterface;

        /// <summary>
        /// Game stays null here, so UpdateLastPlayed returns at once and the start button has no
        /// game id to send.
        /// </summary>
        public GameSelector()
        {
            InitializeComponent();
        }

        public void SetHandInterface(ISharedLibraryInterface handInterface)
        {
            HandInterface = handInterface;
        }

        //Might be able to make this without the switch statement...
        public GameSelector(dynamic game)
        {
            InitializeComponent();
            Game = game;

            string pattern;
            // Maps the display name to a localization key, for example "Double Pulse" gives
            // "SensorPatternDoublePulse"; an unknown name is used as the key itself and traced.
            switch (game.name)
            {
                case "Hold":
                    pattern = "SensorPatternHold";
                    break;
                case "Long Hold":
                    pattern = "SensorPatternLongHold";
                    break;
                case "Double Pulse":
                    pattern = "SensorPatternDoublePulse";
                    break;
                case "Co-contraction":
                    pattern = "SensorPatternCoContraction";
                    break;
                case "Long Co-contraction":
                    pattern = "SensorPatternLongCoContraction";
                    break;
                default:
                    pattern = game.name;
                    Logger.Trace(String.Format("Error: GameSector Constructor: Unkown game name={0}", game.name));
                    break;
            }
            // Map UI
            var localizationResources = (ObjectDataProvider)Application.Current.Resources["LocalizationResources"];
            lblGameName.SetBinding(ContentProperty, new System.Windows.Data.Binding("Content")
            {
                Path = new PropertyPath(pattern),
                Source = localizationResources
            });
 
            localizationResources = (ObjectDataProvider)Application.Current.Resources["LocalizationResources"];
            rbBoth.SetBinding(ContentProperty, new System.Windows.Data.Binding("Content")
            {
                Path = new PropertyPath("TrainingBothSensor"),
                Source = localizationResources
            });

            // A flag that is null or not true hides its button.
            rbOpen.Visibility = (game.allowOpen == true) ? Visibility.Visible : Visibility.Collapsed;
            rbClosed.Visibility = (game.allowClose == true) ? Visibility.Visible : Visibility.Collapsed;
            rbBoth.Visibility = (game.allowBoth == true) ? Visibility.Visible : Visibility.Collapsed;

            // Order sets the default: with allowOpen false and allowClose true, rbClosed is
            // checked and its scores are shown.
            if (rbOpen.Visibility == Visibility.Visible)
            {
                rbOpen.IsChecked = true;
            }
            else if (rbClosed.Visibility == Visibility.Visible)
            {
                rbClosed.IsChecked = true;
            }
            else if (rbBoth.Visibility == Visibility.Visible)
            {
                rbBoth.IsChecked = true;
            }

            UpdateLastPlayed();




        }

        /// <summary>
        /// Static, so every GameSelector instance shares it, and each update resets it before
        /// reading.
        /// </summary>
        static dynamic last = null;

        dynamic Game = null;

        protected void UpdateLastPlayed()
        {
            last = null;
            if (Game == null) return;

            if (rbOpen.IsChecked == true)
            {
                last = Game.scores.open;
            }
            else if (rbClosed.IsChecked == true)
            {
                last = Game.scores.close;
            }
            else
            {
                // Both selected, or nothing checked, falls back to the open scores.
                last = Game.scores.open;
            }

            // A missing score member on the dynamic record or a failed date parse lands in the
            // catch; the high score may already be set by then.
            try
            {
                lblHighScore.Content = "High Score " + last.bestScore + "/" + last.maxScore;
                DateTime lp = EmgChart.ParseDoubleAsDate(last.lastPlayed);
                lblLast.Content = lp.ToShortDateString();
            }
            catch (Exception)
            {
                // Binds the last-played label to the localized never-played text instead of
                // showing a date.
                var localizationResources = (ObjectDataProvider)Application.Current.Resources["LocalizationResources"];
                lblLast.SetBinding(ContentProperty, new System.Windows.Data.Binding("Content")
                {
                    Path = new PropertyPath("TrainingNever"),
                    Source = localizationResources
                });
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Stays BOTH unless open or closed is checked.
            string type = "BOTH";
            if (rbOpen.IsChecked == true)
            {
                type = "OPEN";
            }
            else if (rbClosed.IsChecked == true)
            {
                type = "CLOSE";
            }
            HandInterface.StartGame(Game.id, type);
        }

        private void rb_Checked(object sender, RoutedEventArgs e)
        {
            // Refreshes the score labels so they match the newly checked mode.
            UpdateLastPlayed();
        }
    }
}
