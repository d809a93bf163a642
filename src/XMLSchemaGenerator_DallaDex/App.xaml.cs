using System.Windows;

namespace XMLSchemaGenerator_DallaDex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
