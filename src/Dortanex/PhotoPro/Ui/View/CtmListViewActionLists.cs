/*
 * Supplies the designer smart-tag panel for a CtmListView: GetSortedActionItems picks the actions
 * and properties it shows, and property writes go through TypeDescriptor so the designer sees
 * them. EditItems opens the Items property's UITypeEditor, passing this object as both the
 * editor's context and its service provider, and wraps the edit in component-change notifications
 * before refreshing the panel. Since requests for IWindowsFormsEditorService are answered with
 * this object, an editor can show only modal dialogs, and drop-down requests throw.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Dortanex.PhotoPro.Ui.View
{
    class CtmListViewActionLists : DesignerActionList, IServiceProvider, IWindowsFormsEditorService, ITypeDescriptorContext
    {
        CtmListView ctmListView;
        DesignerActionUIService designerService;

        PropertyDescriptor columnProperty;

        PropertyDescriptor itemProperty;

        public CtmListViewActionLists(IComponent component) : base(component)
        {
            ctmListView = component as CtmListView;
            // The base GetService asks the component's site; the service found here is used by
            // EditItems to refresh the panel after an edit.
            designerService = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
        }

        /// <summary>
        /// Throws ArgumentException, with propName as the parameter name, when the list view has no
        /// property of that name.
        /// </summary>
        PropertyDescriptor GetPropertyByName(string propName)
        {
            var ret = TypeDescriptor.GetProperties(this.ctmListView)[propName];
            if (ret == null)
            {
                throw new System.ArgumentException("Unknown property.", propName);
            }
            return ret;
        }

        public View View {
            get { return this.ctmListView.View; }
            set {
                // Writing through the property descriptor rather than assigning directly lets the
                // design-time environment record the change.
                GetPropertyByName("View").SetValue(this.ctmListView, value);
            }
        }

        public void EditItems()
        {
            IComponentChangeService componentChangeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            // The editor receives this object as both context and provider, so it finds the list
            // view through Instance and opens dialogs through ShowDialog below.
            itemProperty = GetPropertyByName("Items");

            UITypeEditor editor = itemProperty.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
            object value = this.ctmListView.Items;

            // Notify the change service that the change is beginning. 
            if (componentChangeService != null)
            {
                componentChangeService.OnComponentChanging(this.ctmListView, itemProperty);
            }
            // Display the editor and retrieve the updated value. 
            value = editor.EditValue(this, this, value);

           // Assign the updated value. 
            this.ctmListView.Items = (CtmListView.CtmListViewItemCollection)value;

            // Notity the change service that the change is complete.
            if (componentChangeService != null)
            {
                // No old or new value is passed, only the component and the changed property.
                componentChangeService.OnComponentChanged(this.ctmListView, itemProperty, null, null);
            }
            // Refreshing makes the panel reflect the edited items.
            this.designerService.Refresh(Component);
        }

        /// <summary>
        /// Each property item's name must match a public property of this list, and each method
        /// item names a method invoked when chosen; the true flag also offers it as a designer
        /// verb.
        /// </summary>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection ret = new DesignerActionItemCollection
            {
                new DesignerActionMethodItem(this, "EditItems", "Edit Items", true),
                new DesignerActionMethodItem(this, "EditColumns", "Edit Columns", true),
                new DesignerActionPropertyItem("View", "View"),
                new DesignerActionPropertyItem("SortColumn", "SortColumn"),
                new DesignerActionPropertyItem("SortOrder", "SortOrder"),
            };
            return ret;
        }

        #region IServiceProvider Members
        object System.IServiceProvider.GetService(System.Type serviceType)
        {
            // An editor looks up this service to show its UI; answering with this object routes
            // that UI through the members below, while every other type goes to the base lookup.
            if (serviceType.Equals(typeof(IWindowsFormsEditorService)))
            {
                return this;
            }
            return this.GetService(serviceType);
        }
        #endregion

        #region IWindowsFormsEditorService Members
        void IWindowsFormsEditorService.CloseDropDown()
        {
            throw new System.NotSupportedException("Only modal dialogs are supported.");
        }

        void IWindowsFormsEditorService.DropDownControl(System.Windows.Forms.Control control)
        {
            throw new System.NotSupportedException("Only modal dialogs are supported.");
        }

        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            // The dialog opens modally with no owner form given.
            return dialog.ShowDialog();
        }
        #endregion

        #region ITypeDescriptorContext Members
        IContainer ITypeDescriptorContext.Container
        {
            // No container is supplied to editors.
            get { return null; }
        }

        object ITypeDescriptorContext.Instance
        {
            get { return ctmListView; }
        }

        void ITypeDescriptorContext.OnComponentChanged()
        {
            // No implementation needed.
        }

        bool ITypeDescriptorContext.OnComponentChanging()
        {
            // Returning true lets the editor go ahead with its change.
            return true;
        }

        PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
        {
            get { return columnProperty; }
        }
        #endregion
    }
}
