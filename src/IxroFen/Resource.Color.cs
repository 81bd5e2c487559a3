/*
 * Refreshes Android resource ID values when the nested Color class is first used.
 */
namespace IxroFen {
  public partial class Resource {
    
    public partial class Color {
      
      static Color() {
        global::Android.Runtime.ResourceIdManager.UpdateIdValues();
      }
      
      /// <summary>
      /// Blocks instantiation.
      /// </summary>
      private Color() {
      }
    }
  }
}
