namespace ZennoVex.Nimbus.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Help summary texts of the members that new drivers get (HelpSummaryResources.resx; HelpSummaries names each one).
    /// </summary>
    internal static class HelpSummaryResources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("ZennoVex.Nimbus.Properties.HelpSummaryResources", typeof(HelpSummaryResources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string IviCRepCapSelectorFunction()
        {
            return ResourceManager.GetString("A", Culture);
        }

        internal static string IviCRepCapSelectorNameParameter()
        {
            return ResourceManager.GetString("B", Culture);
        }

        internal static string IviCSessionParameter()
        {
            return ResourceManager.GetString("C", Culture);
        }

        internal static string IviNetConstructor()
        {
            return ResourceManager.GetString("D", Culture);
        }

        internal static string IviNetConstructorAccessKeyParameter()
        {
            return ResourceManager.GetString("E", Culture);
        }

        internal static string IviNetConstructorIdQueryParameter()
        {
            return ResourceManager.GetString("F", Culture);
        }

        internal static string IviNetConstructorLockTypeParameter()
        {
            return ResourceManager.GetString("G", Culture);
        }

        internal static string IviNetConstructorOptionsParameter()
        {
            return ResourceManager.GetString("H", Culture);
        }

        internal static string IviNetConstructorResetParameter()
        {
            return ResourceManager.GetString("I", Culture);
        }

        internal static string IviNetConstructorResourceNameParameter()
        {
            return ResourceManager.GetString("J", Culture);
        }

        internal static string IviNetInterface()
        {
            return ResourceManager.GetString("K", Culture);
        }

        internal static string IviNetInterfaceReferenceProperty()
        {
            return ResourceManager.GetString("L", Culture);
        }

        internal static string IviNetMainDriverClass()
        {
            return ResourceManager.GetString("M", Culture);
        }

        internal static string IviNetRepCapClass()
        {
            return ResourceManager.GetString("N", Culture);
        }

        internal static string IviNetRepCapCollectionClass()
        {
            return ResourceManager.GetString("O", Culture);
        }

        internal static string IviNetRepCapCollectionInterface()
        {
            return ResourceManager.GetString("P", Culture);
        }

        internal static string IviNetRepCapCountProperty()
        {
            return ResourceManager.GetString("Q", Culture);
        }

        internal static string IviNetRepCapGetNameMethod()
        {
            return ResourceManager.GetString("R", Culture);
        }

        internal static string IviNetRepCapGetNameMethodReturnValue()
        {
            return ResourceManager.GetString("S", Culture);
        }

        internal static string IviNetRepCapIdentifierParameter()
        {
            return ResourceManager.GetString("T", Culture);
        }

        internal static string IviNetRepCapInterface()
        {
            return ResourceManager.GetString("V", Culture);
        }

        internal static string IviNetRepCapIndexParameter()
        {
            return ResourceManager.GetString("W", Culture);
        }

        internal static string IviNetRootInterface()
        {
            return ResourceManager.GetString("X", Culture);
        }

        internal static string IDisposableDispose()
        {
            return ResourceManager.GetString("a_", Culture);
        }

        internal static string IEnumerableGetEnumerator()
        {
            return ResourceManager.GetString("b_", Culture);
        }

        internal static string IEnumerableGetEnumeratorReturnValue()
        {
            return ResourceManager.GetString("c_", Culture);
        }

        internal static string IServiceProviderGetService()
        {
            return ResourceManager.GetString("d_", Culture);
        }

        internal static string IServiceProviderGetServiceReturnValue()
        {
            return ResourceManager.GetString("e_", Culture);
        }

        internal static string IServiceProviderGetServiceServiceTypeParameter()
        {
            return ResourceManager.GetString("f_", Culture);
        }

        internal static string IviCActualSizeParameter()
        {
            return ResourceManager.GetString("g_", Culture);
        }

        internal static string IviCAttributeAccessor()
        {
            return ResourceManager.GetString("h_", Culture);
        }

        internal static string IviCAttributeIdParameter()
        {
            return ResourceManager.GetString("i_", Culture);
        }

        internal static string IviCAttributeValueParameter()
        {
            return ResourceManager.GetString("j_", Culture);
        }

        internal static string IviCBufferSizeParameter()
        {
            return ResourceManager.GetString("k_", Culture);
        }

        internal static string IviComClass()
        {
            return ResourceManager.GetString("l_", Culture);
        }

        internal static string IviComInterface()
        {
            return ResourceManager.GetString("m_", Culture);
        }

        internal static string IviComInterfaceReferenceProperty()
        {
            return ResourceManager.GetString("n_", Culture);
        }

        internal static string IviComRepCapCountProperty()
        {
            return ResourceManager.GetString("o_", Culture);
        }

        internal static string IviComRepCapIdentifierParameter()
        {
            return ResourceManager.GetString("p_", Culture);
        }

        internal static string IviComRepCapItemNameParameter()
        {
            return ResourceManager.GetString("q_", Culture);
        }

        internal static string IviComRepCapItemProperty()
        {
            return ResourceManager.GetString("r_", Culture);
        }

        internal static string IviComRepCapNameIndexParameter()
        {
            return ResourceManager.GetString("s_", Culture);
        }

        internal static string IviComRepCapNameProperty()
        {
            return ResourceManager.GetString("t_", Culture);
        }

        internal static string IviComRepCapSelectorProperty()
        {
            return ResourceManager.GetString("u", Culture);
        }

        internal static string IviCRepCapIdentifierParameter()
        {
            return ResourceManager.GetString("v_", Culture);
        }

        internal static string IviCRepCapNameFunction()
        {
            return ResourceManager.GetString("w_", Culture);
        }

        internal static string IviCRepCapNameIndexParameter()
        {
            return ResourceManager.GetString("x_", Culture);
        }

        internal static string IviCRepCapNameNameParameter()
        {
            return ResourceManager.GetString("y", Culture);
        }

        internal static string IviCRepCapSelectorAttribute()
        {
            return ResourceManager.GetString("z", Culture);
        }

        internal static string IviCIOSessionAttribute()
        {
            return ResourceManager.GetString("IviCIOSessionAttribute", Culture);
        }

        internal static string IviCIOTimeoutAttribute()
        {
            return ResourceManager.GetString("IviCIOTimeoutAttribute", Culture);
        }

        internal static string IviCReadBytesMethod()
        {
            return ResourceManager.GetString("IviCReadBytesMethod", Culture);
        }

        internal static string IviCReadBytesMethodParam_actualSize()
        {
            return ResourceManager.GetString("IviCReadBytesMethodParam_actualSize", Culture);
        }

        internal static string IviCReadBytesMethodParam_maxSize()
        {
            return ResourceManager.GetString("IviCReadBytesMethodParam_maxSize", Culture);
        }

        internal static string IviCReadBytesMethodParam_value()
        {
            return ResourceManager.GetString("IviCReadBytesMethodParam_value", Culture);
        }

        internal static string IviCWriteBytesMethod()
        {
            return ResourceManager.GetString("IviCWriteBytesMethod", Culture);
        }

        internal static string IviCWriteBytesMethodParam_size()
        {
            return ResourceManager.GetString("IviCWriteBytesMethodParam_size", Culture);
        }

        internal static string IviCWriteBytesMethodParam_value()
        {
            return ResourceManager.GetString("IviCWriteBytesMethodParam_value", Culture);
        }

        internal static string IviCWriteBytesMethodParam_written()
        {
            return ResourceManager.GetString("IviCWriteBytesMethodParam_written", Culture);
        }

        internal static string IviNetIOSessionProperty()
        {
            return ResourceManager.GetString("IviNetIOSessionProperty", Culture);
        }

        internal static string IviNetIOTimeoutProperty()
        {
            return ResourceManager.GetString("IviNetIOTimeoutProperty", Culture);
        }

        internal static string IviNetReadBytesMethod()
        {
            return ResourceManager.GetString("IviNetReadBytesMethod", Culture);
        }

        internal static string IviNetReadBytesMethodReturnValue()
        {
            return ResourceManager.GetString("IviNetReadBytesMethodReturnValue", Culture);
        }

        internal static string IviNetReadStringMethod()
        {
            return ResourceManager.GetString("IviNetReadStringMethod", Culture);
        }

        internal static string IviNetReadStringMethodReturnValue()
        {
            return ResourceManager.GetString("IviNetReadStringMethodReturnValue", Culture);
        }

        internal static string IviNetSystemInterface()
        {
            return ResourceManager.GetString("IviNetSystemInterface", Culture);
        }

        internal static string IviNetWriteBytesMethod()
        {
            return ResourceManager.GetString("IviNetWriteBytesMethod", Culture);
        }

        internal static string IviNetWriteBytesMethodParam()
        {
            return ResourceManager.GetString("IviNetWriteBytesMethodParam", Culture);
        }

        internal static string IviNetWriteStringMethod()
        {
            return ResourceManager.GetString("IviNetWriteStringMethod", Culture);
        }

        internal static string IviNetWriteStringMethodParam()
        {
            return ResourceManager.GetString("IviNetWriteStringMethodParam", Culture);
        }
    }
}
