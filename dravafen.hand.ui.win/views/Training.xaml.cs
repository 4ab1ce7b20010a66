using System.Windows.Controls;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.ui.win.viewcontrols;

namespace dravafen.hand.ui.win.views
{
    /// <summary>
    /// Interaction logic for Training.xaml
    /// </summary>
    public partial class Training : UserControl
    {
        private ISharedLibraryInterface HandInterface;

        public Training()
        {
            InitializeComponent();
        }

        public void SetHandInterface(ISharedLibraryInterface handInterface)
        {
            HandInterface = handInterface;
            emgChart.SetHandInterface(handInterface);
            handInterface.ConnectedToHand += RefreshUi;
            handInterface.ReadingCompletedSuccessfully += RefreshUi;
            handInterface.GameEnd += HandInterface_GameEnd;
        }

        private void HandInterface_GameEnd(object sender, ObjectEventArgs e)
        {
            LoadAllFromLib();
        }

        private void RefreshUi(object sender, NullEventArgs e)
        {
            LoadAllFromLib();
        }

        private async void LoadAllFromLib()
        {
            dynamic games = await HandInterface.GetAllGames();
            await Dispatcher.InvokeAsync(() =>
            {
                pnlGames.Children.Clear();
                foreach (dynamic game in games)
                {
                    GameSelector selector = new GameSelector(game);
                    selector.SetHandInterface(HandInterface);
                    pnlGames.Children.Add(selector);
                }
            });
        }
    }
}
