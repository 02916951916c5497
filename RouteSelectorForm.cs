/*
 * Shows the route files listed by RouteManager.RouteFiles as a modal pick list and reports the
 * user's choice through DialogResult. Loading fills the list, or warns and cancels at once if
 * there are no routes. The Ok menu item and the Enter key both go through AcceptUserSelection,
 * which sets OK only when a row is selected, while Cancel closes without any check. After the
 * dialog closes, the caller reads SelectedRoute, which holds a bare name rather than the file
 * path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Microsoft.WindowsMobile.Forms;


namespace Zenterex.Mobile.WhereAmI
{
    public class RouteSelectorForm : Form
    {        
        private MainMenu mainMenu1;
        private MenuItem okMenuItem;
        private MenuItem cancelMenuItem;
        private ListView routesList;
        private System.ComponentModel.IContainer components = null;

        public RouteSelectorForm()
        {            
            InitializeComponent();           
        }

        private void RouteSelectorForm_Load(object sender, EventArgs e)
        {            
            foreach (string routeFile in RouteManager.RouteFiles)
            {
                // Only the bare file name is listed, so "\Routes\Home.txt" shows as "Home".
                routesList.Items.Add(new ListViewItem(Path.GetFileNameWithoutExtension(routeFile)));
            }
            if (routesList.Items.Count == 0)
            {
                MessageBox.Show(
                      "No routes available to load. Please copy route files to " 
                    + RouteManager.appDataDirectory + " and click Options->Select Route.",
                    Text
                );
                // Setting DialogResult while loading closes a modal dialog as soon as it is shown,
                // so the caller sees Cancel when no routes exist.
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Only the first selected index is read, so if several rows are selected only the lowest
        /// index is returned.
        /// </summary>
        internal string SelectedRoute
        {
            // Returns the displayed name without its extension, or null when nothing is selected.
            get { return routesList.SelectedIndices.Count > 0 ? routesList.Items[routesList.SelectedIndices[0]].Text : null; }            
        }

        private void routesList_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Goes through the same selection check as the Enter key, so both ways of accepting behave
        /// alike.
        /// </summary>
        private void okMenuItem_Click(object sender, EventArgs e)
        {
            AcceptUserSelection();
        }

        private void AcceptUserSelection()
        {
            // OK is set only with a selection, so SelectedRoute is never null after OK.
            if (routesList.SelectedIndices.Count == 0)
            {
                // DialogResult is left unchanged here, so the dialog stays open and the user can
                // pick again.
                MessageBox.Show("Please select a route.", Text);
            }
            else
                DialogResult = DialogResult.OK;
        }

        private void cancelMenuItem_Click(object sender, EventArgs e)
        {
            // Cancel does not clear the selection, so SelectedRoute may still return a name and
            // the caller must check DialogResult first.
            DialogResult = DialogResult.Cancel;
        }

        private void RouteSelectorForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form receive Enter even while the list has focus.
            if (e.KeyCode == Keys.Enter)
            {
                AcceptUserSelection();
            }
        }


        protected override void Dispose(bool disposing)
        {
            // disposing is false when called from a finalizer, where other managed objects must
            // not be touched, so components is released only on explicit disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.okMenuItem = new System.Windows.Forms.MenuItem();
            this.cancelMenuItem = new System.Windows.Forms.MenuItem();
            this.routesList = new System.Windows.Forms.ListView();
            this.SuspendLayout();

            this.mainMenu1.MenuItems.Add(this.okMenuItem);
            this.mainMenu1.MenuItems.Add(this.cancelMenuItem);

            this.okMenuItem.Text = "Ok";
            this.okMenuItem.Click += new System.EventHandler(this.okMenuItem_Click);
            //
            // cancelMenuItem
            //
            this.cancelMenuItem.Text = "Cancel";
            this.cancelMenuItem.Click += new System.EventHandler(this.cancelMenuItem_Click);
            // 
            // routesList
            // 
            this.routesList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.routesList.Location = new System.Drawing.Point(0, 0);
            this.routesList.Name = "routesList";
            this.routesList.Size = new System.Drawing.Size(240, 266);
            this.routesList.TabIndex = 0;
            this.routesList.View = System.Windows.Forms.View.List;
        
            // RouteSelectorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 266);
            this.Controls.Add(this.routesList);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "RouteSelectorForm";
            this.Text = "Select Route";
            this.Load += new System.EventHandler(this.RouteSelectorForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RouteSelectorForm_KeyDown);
            this.ResumeLayout(false);
        }

       
        #endregion
    }
}
