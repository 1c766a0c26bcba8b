/*
 * Holds IviNetAssembly objects and finds one either by its Name or by the full name of its
 * imported assembly. Each lookup scans the list and returns null when nothing matches.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Linq;

namespace ZennoVex.Nimbus.IviNet
{
    
    //
    // 	This collection type provides a strongly typed bit of syntactic sugar around
    //	a generic collection of IviNetAssembly objects.
    // 
    
	
	    public sealed class IviNetAssemblyCollection : Collection<IviNetAssembly>
	    {
		
		    public IviNetAssembly this[string name]
		    {
			    get
			    {
				    if (name == null)
					    throw new ArgumentNullException("name");
				    // SingleOrDefault throws if two entries share the name.
				    return this.SingleOrDefault(d => d.Name == name);
			    }
		    }
		
		
		    public IviNetAssembly LookupByFullName(string fullName)
		    {
			    if (fullName == null)
				    throw new ArgumentNullException("fullName");
			    // The string is parsed into an AssemblyName so both overloads compare the same
			    // FullName form. A malformed string throws here.
			    return this.LookupByFullName(new AssemblyName(fullName));
		    }
		
		
		    public IviNetAssembly LookupByFullName(AssemblyName name)
		    {
			    if (name == null)
				    throw new ArgumentNullException("name");
			    // Entries without an ImportedAssembly are skipped rather than dereferenced.
			    return this.SingleOrDefault(d => d.ImportedAssembly != null && 
				    	                                        d.ImportedAssembly.GetName().FullName == name.FullName);
		    }
	    }
}
