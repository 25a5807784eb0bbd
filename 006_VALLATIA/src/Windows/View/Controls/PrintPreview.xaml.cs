/*
 * Shows a paginated document in the window's viewer and prints it from there on the print button.
 */
using System.Windows;
using System.Windows.Documents;

namespace VALLATIA.Windows.View.Controls
{
	public sealed partial class PrintPreview : Window
	{
		public PrintPreview(IDocumentPaginatorSource document)
		{
			InitializeComponent();
			viewer.Document = document;
		}

		private void PrintButton_Click(object sender, RoutedEventArgs e)
		{
			viewer.Print();
		}
	}
}
