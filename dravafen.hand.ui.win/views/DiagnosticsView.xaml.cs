/*
 * Shows the progress and outcome of a hand diagnostics run and lets the user start a new run or
 * save the final result to a file. After SetHandInterface subscribes to the interface's start,
 * update and end events, each event's dynamic payload goes through UpdateResults, which translates
 * known tokens and binds the summary rows to the grid on the UI thread. Only the end event stores
 * the payload in DiagnosticResult and shows the save button. Starting a run clears that stored
 * result, and saving serializes it to JSON and empties the grid.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using dravafen.hand.ui.win.Properties;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.ui.win.utils;
using Newtonsoft.Json;
using Microsoft.Win32;

namespace dravafen.hand.ui.win.views
{
    /// <summary>
    /// Interaction logic for DiagnosticsView.xaml
    /// </summary>
    public partial class DiagnosticsView : UserControl
    {
        /// <summary>
        /// Assigned only by SetHandInterface, which must run before either button is clicked
        /// because both click handlers call through it.
        /// </summary>
        private ISharedLibraryInterface HandInterface;
        /// <summary>
        /// Final payload from the end event; Button_Click sets it to null when a run starts, so
        /// null with a non-empty grid means a run has not yet ended.
        /// </summary>
        private object DiagnosticResult;

        /// <summary>
        /// Compared with the title and information strings after translation; "Motor Test" has no
        /// case in TranslatedToken, so it reaches the comparison unchanged.
        /// </summary>
        static string MOTOR_TEST = "Motor Test";
        static string NO_FURTHER_ACTION = "No further action required";
        static string REQUIRES_FIRMWARE_Prefix = "Requires motor firmware version";

        public DiagnosticsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call adds the three handlers again, so calling it twice makes every event run its
        /// handler twice.
        /// </summary>
        public void SetHandInterface(ISharedLibraryInterface handInterface)
        {
            HandInterface = handInterface;

            HandInterface.DiagnosticsStarted += HandInterface_DiagnosticsStarted;
            HandInterface.DiagnosticsUpdated += HandInterface_DiagnosticsUpdated;
            HandInterface.DiagnosticsEnded += HandInterface_DiagnosticsEnded;
        }

        /// <summary>
        /// Re-enables the start button on the UI thread before storing the payload, then renders
        /// the rows with the save button shown.
        /// </summary>
        private async void HandInterface_DiagnosticsEnded(object sender, ObjectEventArgs e)
        {
            await Dispatcher.InvokeAsync(() => {
                btnStart.IsEnabled = true;
                btnStart.Style = FindResource("ButtonPrimary") as Style;
            });
            DiagnosticResult = (object)e.Value;
            await UpdateResults(e.Value, true);
        }

        /// <summary>
        /// Progress updates render without the save button.
        /// </summary>
        private async void HandInterface_DiagnosticsUpdated(object sender, ObjectEventArgs e)
        {
            await UpdateResults(e.Value, false);
        }

        private async void HandInterface_DiagnosticsStarted(object sender, ObjectEventArgs e)
        {
            await UpdateResults(e.Value, false);
        }

        /// <summary>
        /// The payload must expose a summary collection whose items have assignable title, status
        /// and information members; the items are overwritten in place before binding.
        /// </summary>
        private async Task UpdateResults(dynamic data, bool showSave) {
            try
            {
                await Dispatcher.InvokeAsync(() => {
                    try
                    {
                        // Built on every call from the Properties.Resources table in the assembly
                        // containing MainWindow.
                        System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(
                            "dravafen.hand.ui.win.Properties.Resources",
                            typeof(MainWindow).Assembly
                        );
                        foreach (var item in data.summary)
                        {
                            item.title = TranslatedToken(item.title, resourceManager);
                            item.status = TranslatedToken(item.status, resourceManager);
                            // Information entries are joined with a trailing separator, so ["A",
                            // "B"] becomes "A, B, "; an empty list becomes a single space.
                            if (item.information.Length > 0)
                            {
                                var str = "";
                                foreach (object info in item.information)
                                {
                                    str += TranslatedToken(info.ToString(), resourceManager) + ", ";
                                }
                                item.information = str;
                            }
                            else
                            {
                                item.information = " ";
                            }
                            string information = item.information;
                            // A motor test whose information starts with the firmware prefix, for
                            // example "Requires motor firmware version 2, ", is reported as
                            // needing no further action instead of its own status.
                            if (item.title == MOTOR_TEST && information.Length >= REQUIRES_FIRMWARE_Prefix.Length && information.Substring(0, REQUIRES_FIRMWARE_Prefix.Length) == REQUIRES_FIRMWARE_Prefix)
                            {
                                item.status = NO_FURTHER_ACTION;
                            }

                            // Rebinds the grid to the same collection on each pass of the loop.
                            gridResults.ItemsSource = data.summary;
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors in the loop are shown here, and the panel and save button below
                        // are still updated afterwards.
                        MessageBox.Show("Error updating diagnostics results" + e, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    pnlRunning.Visibility = Visibility.Visible;
                    btnSave.Visibility = showSave ? Visibility.Visible : Visibility.Hidden;
                });
            }
            catch (OperationCanceledException e) {
                // Raised by InvokeAsync if the dispatcher operation is aborted before it
                // completes.
                MessageBox.Show("Error updating diagnostics results" + e, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Maps three fixed English tokens to resource strings and returns every other token
        /// unchanged.
        /// </summary>
        private string TranslatedToken(string token, System.Resources.ResourceManager rm)
        {
            string str = "";
            switch (token)
            {
                case "Configuration Test":
                    str = rm.GetString("DiagnosticsConfigurationTest");
                    break;
                case "Succeeded":
                    str = rm.GetString("DiagnosticsTestSucceeded");
                    break;
                case "Failed":
                    str = rm.GetString("DiagnosticsTestFailed");
                    break;
                default:
                    str = token;
                    break;
            }
            return str;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Would you like to start a new Diagnostic ?", "Query", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                // An empty grid or a stored final result means no run is pending; rows without a
                // stored result mean a run is still going, so the user is asked to wait.
                if (gridResults.Items.Count == 0 || DiagnosticResult != null)
                {
                    // Cleared before starting so the check above blocks another start until the
                    // end event stores a new result.
                    DiagnosticResult = (object)null;
                    HandInterface.BeginDiagnostics();
                }
                else
                {
                    MessageBox.Show("Please, Wait", "Information", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.AddExtension = true;
                saveFileDialog.DefaultExt = "hdg";
                saveFileDialog.Filter = "Hand Diagnostics Files (*.hgd)|*.hdg";
                bool? result = saveFileDialog.ShowDialog();
                if (result == true)
                {
                    string fileName = saveFileDialog.FileName;
                    // Json.NET writes "null" if no result has been stored.
                    string content = JsonConvert.SerializeObject((object)DiagnosticResult);
                    // The second argument false overwrites an existing file instead of appending.
                    using (StreamWriter outputFile = new StreamWriter(saveFileDialog.FileName, false))
                    {
                        outputFile.Write(content);
                    }
                    // Passes resource keys rather than text; the interface resolves and shows the
                    // notification.
                    HandInterface.RaiseNotification("DiagnosticsSaveCompleteTitle", "DiagnosticsSaveCompleteMessage", "DiagnosticsSaveCompleteButtonText");

                    //reset the ui after the save
                    gridResults.ItemsSource = null;
                    // The stored result is kept, so the next start passes the check in
                    // Button_Click.
                    btnSave.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                // Covers dialog, serialization and file write failures, showing only the exception
                // message.
                MessageBox.Show("Error saving diagnostics results: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
