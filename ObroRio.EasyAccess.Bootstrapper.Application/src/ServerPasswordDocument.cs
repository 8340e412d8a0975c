/*
 * Prints a credentials sheet for the SQL account. The user picks a printer in the standard print
 * dialog. If they confirm, a stack of labels with a heading, the user name, the password and a
 * reminder to keep them is built in code and printed as a visual. Print returns whether the dialog
 * was confirmed, so a cancelled dialog yields false and nothing is printed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Bootstrapper.Application
{
    public static class ServerPasswordDocument
    {
        public static bool Print(string userName, string password)
        {
            var printDialog = new PrintDialog();
            var dialogSubmit = printDialog.ShowDialog();
            if (dialogSubmit.GetValueOrDefault())
            {
                // The same text serves as the print job description and the heading on the page.
                printDialog.PrintVisual(CreatePrintVisual(userName, password), "GarveDex Access");
            }
            // ShowDialog returns a nullable bool, and null counts as not confirmed.
            return dialogSubmit ?? false;
        }

        private static FrameworkElement CreatePrintVisual(string userName, string password)
        {
            // The 50-unit margin on every side keeps the labels away from the edges of the page.
            var panel = new StackPanel
            {
                Margin = new Thickness(50),
            };
            var label = new Label
            {
                Content = @"GarveDex Access",
                FontSize = 16,
                FontWeight = FontWeights.Bold
            };
            panel.Children.Add(label);
            label = new Label
            {
                Content = @"User name:"
            };
            panel.Children.Add(label);
            label = new Label
            {
                Content = userName,
                FontSize = 12,
                FontWeight = FontWeights.Bold
            };
            panel.Children.Add(label);
            label = new Label
            {
                Content = @"Password:"
            };
            panel.Children.Add(label);
            label = new Label
            {
                Content = password,
                FontSize = 12,
                FontWeight = FontWeights.Bold
            };
            panel.Children.Add(label);
            label = new Label
            {
                Content = @"Keep this credentials safe! You will need it, when installing other clients or when you forget administrator password."
            };
            panel.Children.Add(label);
            return panel;
        }
    }
}
