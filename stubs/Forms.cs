// Stand-in for the phone's Microsoft.WindowsMobile.Forms: the contact picker lists the file contacts,
// one "Name;mobile number" a line.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Microsoft.WindowsMobile.Forms
{
    public class ChooseContactDialog : Form
    {
        readonly ListBox contactsList = new ListBox { Dock = DockStyle.Fill, Name = "contactsList" };

        public ChooseContactDialog()
        {
            Text = "Choose Contact";
            ClientSize = new System.Drawing.Size(240, 266);
            Controls.Add(contactsList);
            Menu = new MainMenu();
            Menu.MenuItems.Add("OK", (s, e) => DialogResult = SelectedContact == null ? DialogResult.None : DialogResult.OK);
            Menu.MenuItems.Add("Cancel", (s, e) => DialogResult = DialogResult.Cancel);
            Load += (s, e) => ListContacts();
        }

        /// <summary>
        /// With MobileTelephoneNumber required, contacts without a mobile number are not listed.
        /// </summary>
        public ContactProperty[] RequiredProperties { get; set; }

        public Contact SelectedContact
        {
            get { return contactsList.SelectedItem as Contact; }
        }

        void ListContacts()
        {
            // Unlike the phone's dialog, which lists the device's contact store, this reads the
            // contacts file in the phone folder, one contact a line, and skips lines with no name.
            string path = Path.Combine(Phone.Folder, "contacts");
            if (!File.Exists(path)) return;
            bool needsMobile = RequiredProperties != null && RequiredProperties.Contains(ContactProperty.MobileTelephoneNumber);
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split(new[] { ';' }, 2);
                var contact = new Contact { Name = parts[0].Trim(), MobileTelephoneNumber = parts.Length > 1 ? parts[1].Trim() : "" };
                if (contact.Name.Length > 0 && !(needsMobile && contact.MobileTelephoneNumber.Length == 0))
                    contactsList.Items.Add(contact);
            }
        }
    }
}
