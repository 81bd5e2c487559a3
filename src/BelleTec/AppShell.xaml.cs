/*
 * Root Shell that App sets as its main page, built from its XAML markup.
 */
namespace BelleTec;

public partial class AppShell : Microsoft.Maui.Controls.Shell
{
    public AppShell()
	{
        InitializeComponent();
    }
}
