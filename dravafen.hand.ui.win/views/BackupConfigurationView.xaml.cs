/*
 * Lets the user back up the hand's configuration to a .hbk file and restore it from one. The
 * backup button exports the configuration as bytes through the shared interface and writes them to
 * a file the user picks. The restore button reads the file named in the text box and puts the
 * device's current grips in place of the saved ones. It then imports the result. SetHandInterface
 * must be called before either button is used, because both handlers go through that field.
 */
using dravafen.hand.interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace dravafen.hand.ui.win.views
{
    /// <summary>
    /// Interaction logic for BackupConfigurationView.xaml
    /// </summary>
    public partial class BackupConfigurationView : UserControl
    {
        /// <summary>
        /// Assigned only by SetHandInterface and null until then.
        /// </summary>
        private ISharedLibraryInterface HandInterface;
        /// <summary>
        /// Used by both the open and save dialogs, so each of them lists only .hbk files.
        /// </summary>
        private string FileTypeFilter = "Hand Backup Files (*.hbk)|*.hbk";

        public BackupConfigurationView()
        {
            InitializeComponent();
        }

        public void SetHandInterface(ISharedLibraryInterface handInterface)
        {
            this.HandInterface = handInterface;
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            var fileDialog = new Microsoft.Win32.OpenFileDialog();
            fileDialog.Filter = FileTypeFilter;
            var result = fileDialog.ShowDialog();
            if (result == true)
            {
                // The path is only placed in the text box, and restore reads it back from there,
                // so a path typed by hand works the same way.
                txtRestoreFile.Text = fileDialog.FileName;
            }
        }

        private async void btnBackup_Click(object sender, RoutedEventArgs e)
        {
            // The export runs before the save dialog opens and outside the try block; a null
            // result ends the handler with no message.
            byte[] exportedData = await HandInterface.ExportConfiguration();
            if (exportedData == null)
            {
                return;
            }

            try
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                // Together with DefaultExt, this appends .hbk when the user types a name without
                // an extension.
                saveFileDialog.AddExtension = true;
                saveFileDialog.DefaultExt = "hbk";
                saveFileDialog.Filter = FileTypeFilter;
                var result = saveFileDialog.ShowDialog();
                if (result == true)
                {
                    // FileMode.Create overwrites an existing file of the same name.
                    using (System.IO.FileStream fs = new System.IO.FileStream(saveFileDialog.FileName, System.IO.FileMode.Create))
                    {
                        fs.Write(exportedData, 0, exportedData.Length);
                        fs.Close();
                    }
                    // The notification is raised only after the write has finished without
                    // throwing.
                    HandInterface.RaiseNotification("BackupCompleteTitle", "BackupCompleteMessage", "BackupCompleteButtonText");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error saving the backup: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private async void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (FileStream fs = new FileStream(txtRestoreFile.Text, FileMode.Open))
                {
                    byte[] savedConfigBytes = new byte[fs.Length];
                    fs.Read(savedConfigBytes, 0, (Int32)fs.Length);
                    fs.Close();

                    byte[] currentConfigBytes = await HandInterface.ExportConfiguration();

                    // Keep the device's current Grip Configuration data and restore the rest of the configuration from the saved file.
                    string savedConfigJson = Encoding.UTF8.GetString(savedConfigBytes, 0, savedConfigBytes.Length);
                    string currentConfigJson = Encoding.UTF8.GetString(currentConfigBytes, 0, currentConfigBytes.Length);
                    var savedConfigObject = (JObject)JsonConvert.DeserializeObject(savedConfigJson);
                    var currentConfigObject = (JObject)JsonConvert.DeserializeObject(currentConfigJson);

                    var savedGripArray = (JArray)savedConfigObject["grips"];
                    var currentGripArray = (JArray)currentConfigObject["grips"];

                    // Replaces the first 19 saved grips with the device's current ones; either
                    // array holding fewer than 19 entries throws and ends in the catch below.
                    for (int i = 0; i < 19; i++)
                    {
                        savedGripArray[i] = currentGripArray[i];
                    }

                    string restoredConfigJson = JsonConvert.SerializeObject(savedConfigObject);
                    // The merged JSON goes back to UTF-8 bytes, the form that ImportConfiguration
                    // takes and ExportConfiguration produces.
                    byte[] restoredConfigBytes = Encoding.UTF8.GetBytes(restoredConfigJson);

                    HandInterface.ImportConfiguration(restoredConfigBytes);
                }
            }
            catch (Exception ex)
            {
                // Every failure here is reported through RaiseError(3) instead of a message box.
                // This covers a missing file, JSON that is not an object, or no "grips" array.
                HandInterface.RaiseError(3);
            }
        }
    }
}
