namespace Dallatix {
    partial class MultiLineView {
        private void ReleaseDesignerOutlets () {
        }
    }
}
