/*
 * Turns IviNet types, events, properties and methods into name strings; method names can
 * optionally include parameters and their types.
 */
namespace ZennoVex.Nimbus.IviNet {
	internal interface ObjectModelFormatter {
		string GetName(IviNetType type);
		string GetNamespaceQualifiedName(IviNetType type);
		string GetName(IviNetEvent evt);
		string GetName(IviNetProperty prop);
		string GetName(IviNetMethod meth, bool includeParams, bool includeParamTypes);
	}
}
