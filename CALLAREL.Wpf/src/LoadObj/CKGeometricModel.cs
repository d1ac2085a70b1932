/*
 * Tracks selection and hover state for one 3D mesh by swapping the material on its
 * GeometryModel3D. The constructor keeps the model's current material as the default. Hit toggles
 * selection, and Highlight and ResetHighlight choose a hover or resting material based on that
 * selection. Each change writes straight to the model's Material, so the flag and the shown
 * material stay matched only when callers use these methods.
 */
using System.Windows.Media.Media3D;

namespace LoadObj
{
    public class CKGeometricModel
    {
        private string _name;
        private GeometryModel3D _myModel;
        private bool _isSelected;
        private Material _selectedMaterial;
        private Material _highlight;
        private Material _selectedHighlight;
        private Material _defaultMaterial;
        public string Name { get { return this._name; } set { this._name = value; } }

        public GeometryModel3D MyModel
        {
            get
            {

                return _myModel;
            }
            set
            {

                _myModel = value;
            }
        }

        public bool IsSelected
        {
            get
            {

                return _isSelected;
            }

            // Private so that selection changes only through Hit, which keeps the flag in step
            // with the displayed material.
            private set
            {

                _isSelected = value;
            }
        }

        public Material SelectedMaterial { get { return this._selectedMaterial; } set { this._selectedMaterial = value; } }

        public Material HighlightMaterial { get { return this._highlight; } set { this._highlight = value; } }
        public Material SelectedHighlightMaterial { get { return this._selectedHighlight; } set { this._selectedHighlight = value; } }
        public Material DefaultMaterial { get { return this._defaultMaterial; } private set { this._defaultMaterial = value; } }
        public CKGeometricModel(GeometryModel3D geometryModel3D, string name, Material selectedMaterial, Material highlightMaterial, Material selectedHighlightMaterial)
        {
            this.MyModel = geometryModel3D;
            // Captured once here, and deselecting or resetting restores this value, so later
            // outside changes to the model's material are lost.
            this.DefaultMaterial = geometryModel3D.Material;
            this.Name = name;
            this.SelectedMaterial = selectedMaterial;
            this.HighlightMaterial = highlightMaterial;
            this.SelectedHighlightMaterial = selectedHighlightMaterial;



        }

        /// <summary>
        /// If called while highlighted, this shows the plain selected or default material until
        /// Highlight runs again.
        /// </summary>
        public void Hit()
        {

            if (IsSelected)
            {
                //反選 要變成原本材質
                IsSelected = false;
                this.MyModel.Material = DefaultMaterial;
            }
            else
            {
                IsSelected = true;
                this.MyModel.Material = SelectedMaterial;
            }
        }

        public void Highlight()
        {
            if (IsSelected)
            {
                this.MyModel.Material = SelectedHighlightMaterial;
            }
            else
            {
                this.MyModel.Material = this.HighlightMaterial;
            }
        }

        /// <summary>
        /// Undoes Highlight, returning a selected model to SelectedMaterial and an unselected one
        /// to the material captured at construction.
        /// </summary>
        public void ResetHighlight()
        {
            if (IsSelected)
            {
                this.MyModel.Material = this.SelectedMaterial;
            }
            else
            {
                this.MyModel.Material = DefaultMaterial;
            }

        }

    }
}
