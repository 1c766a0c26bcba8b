/*
 * Enumerates three driver kinds, IviNet, IviC and IviCom, with implicit values 0 to 2.
 */
namespace ZennoVex.Nimbus.DriverProject {
	public enum DriverType {
    		IviNet,
    		IviC,
    		IviCom
  }
}
