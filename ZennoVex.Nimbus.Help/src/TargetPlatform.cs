/*
 * Two target platforms, X86 and X64, with implicit values 0 and 1.
 */
namespace ZennoVex.Nimbus {
	public enum TargetPlatform {
    		X86,
    		X64
  }
}
