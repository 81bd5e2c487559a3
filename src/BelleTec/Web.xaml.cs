namespace BelleTec;

public partial class Web : ContentPage
{
    /// <summary>
    /// Stays empty unless istruzione is true.
    /// </summary>
    private string addLink = "";
    public Web(string link, string host, bool istruzione)
    {
        InitializeComponent();
        if (istruzione == true)
        {
            if (link.Contains("/read.php?") == true)
            {
                // Url con istruzione
            }
            else
            {
                // Url senza istruzione
                if (link.Contains("http://") || link.Contains("https://"))
                {
                    NavigationPage.SetHasBackButton(this, true);
                    if (!link.EndsWith("/"))
                        link = link + "/";
                    web.Source = link + "public/home.html?MODE=WEB";
                }
                else
                {
                    if (!link.EndsWith("/"))
                        link = "http://" + link + "/";
                    else
                        link = "http://" + link;
                    web.Source = link + "public/home.html?MODE=WEB";
                }
            }
            titolo.Text = host;
            addLink = new Uri(link).GetLeftPart(UriPartial.Authority) + "/public/home.html?MODE=WEB";
        }
    }

    /// <summary>
    /// Returns true so the system does not handle back itself; the navigation runs on the main
    /// thread.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {

        MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (web.CanGoBack == false)
            {
                await Navigation.PopAsync();
            }
            else
            {
                web.GoBack();
            }
        });
        // Disabilita il pulsante indietro
        return true;
    }

    void BackButton_Clicked(object sender, EventArgs e)
    {
        if (web.CanGoBack == false)
        {
            Navigation.PopAsync();
        }
        else
        {
            web.GoBack();
        }
    }

    void Home_clicked(object sender, EventArgs e)
    {
        web.Source = addLink;
    }
}
