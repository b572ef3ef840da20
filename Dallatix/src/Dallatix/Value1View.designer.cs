namespace Dallatix {
    partial class Value1View {
        private void ReleaseDesignerOutlets () {
        }
    }
}
