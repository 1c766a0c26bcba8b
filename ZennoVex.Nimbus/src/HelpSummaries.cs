namespace ZennoVex.Nimbus {
    /// <summary>
    /// Contains help summary text for Item Templates.
    /// </summary>
    public static class HelpSummaries {

        /// <summary>
        /// Defines help for IviNet constructor.
        /// </summary>
        public static readonly string IviNetConstructor;

        /// <summary>
        /// Defines help for IviNet constructor.
        /// </summary>
        public static readonly string IviNetConstructorResourceNameParameter;

        /// <summary>
        /// Defines help for IviNet constructor.
        /// </summary>
        public static readonly string IviNetConstructorIdQueryParameter;

        /// <summary>
        /// Defines help for IviNet constructor.
        /// </summary>
        public static readonly string IviNetConstructorResetParameter;

        /// <summary>
        /// Defines help for IviNet constructor.
        /// </summary>
        public static readonly string IviNetConstructorLockTypeParameter;

        /// <summary>
        /// Defines help for IviNet constructor.
        /// </summary>
        public static readonly string IviNetConstructorAccessKeyParameter;

        /// <summary>
        /// Defines help for IviNet constructor.
        /// </summary>
        public static readonly string IviNetConstructorOptionsParameter;

        /// <summary>
        /// Defines the help for IviNet Interface.
        /// </summary>
        public static readonly string IviNetInterface;

        /// <summary>
        /// Defines the help for the RepCap Extension class.
        /// </summary>
        public static readonly string IviNetRepCapCollectionClass;

        /// <summary>
        /// Defines the help for RepCap Collection Interface.
        /// </summary>
        public static readonly string IviNetRepCapCollectionInterface;

        /// <summary>
        /// Defines the help for the RepCap Extension Interface.
        /// </summary>
        public static readonly string IviNetRepCapInterface;

        /// <summary>
        /// Defines the help for the RepCap Extension class.
        /// </summary>
        public static readonly string IviNetRepCapClass;

        /// <summary>
        /// Defines help for RepCap Count property.
        /// </summary>
        public static readonly string IviNetRepCapCountProperty;

        /// <summary>
        /// Defines help for the RepCap GetRepCapName method.
        /// </summary>
        public static readonly string IviNetRepCapGetNameMethod;

        /// <summary>
        /// Defines help for the return value of the RepCap GetRepCapName method.
        /// </summary>
        public static readonly string IviNetRepCapGetNameMethod_retVal;

        /// <summary>
        /// Defines help for the RepCap GetRepCapName method identifier parameter.
        /// </summary>
        public static readonly string IviNetRepCapIdentifierParameter;

        /// <summary>
        /// Defines help for the RepCap GetRepCapName method index parameter.
        /// </summary>
        public static readonly string IviNetRepCapIndexParameter;

        /// <summary>
        /// Defines the help for Selector property.
        /// </summary>
        public static readonly string IviNetRepCapSelectorProperty;

        /// <summary>
        /// Defines help for IviNet Interface property.
        /// </summary>
        public static readonly string IviNetInterfaceReferenceProperty;

        /// <summary>
        /// Defines help for IviNet Main Driver class.
        /// </summary>
        public static readonly string IviNetMainDriverClass;

        /// <summary>
        /// Defines help for IviNet root interface
        /// </summary>
        public static readonly string IviNetRootInterface;

        /// <summary>
        /// Defines help for IDisposable.Dispose method.
        /// </summary>
        public static readonly string IDisposable_Dispose;

        /// <summary>
        /// Defines help for IServiceProvider.GetService method.
        /// </summary>
        public static readonly string IServiceProvder_GetService;

        /// <summary>
        /// Defines help for IServiceProvider.GetService
        /// method's serviceType parameter.
        /// </summary>
        public static readonly string IServiceProvder_GetService_serviceType;

        /// <summary>
        /// Defines help for IServiceProvider.GetService
        /// method's return value.
        /// </summary>
        public static readonly string IServiceProvder_GetService_retVal;

        /// <summary>
        /// Defines help for IEnumerable.GetEnumerator method.
        /// </summary>
        public static readonly string IEnumerable_GetEnumerator;

        /// <summary>
        /// Defines help for IEnumerable.GetEnumerator method's
        /// return value.
        /// </summary>
        public static readonly string IEnumerable_GetEnumerator_retVal;

        /// <summary>
        /// Defines help for IviCom class.
        /// </summary>
        public static readonly string IviComClass;

        /// <summary>
        /// Defines help for IviCom interface.
        /// </summary>
        public static readonly string IviComInterface;

        /// <summary>
        /// Defines help for IviCom InterfaceReference property.
        /// </summary>
        public static readonly string IviComInterfaceReferenceProperty;

        /// <summary>
        /// Defines help for IviCom RepCapCount property.
        /// </summary>
        public static readonly string IviComRepCapCountProperty;

        /// <summary>
        /// Defines help for IviCom RepCapIdentifier parameter.
        /// </summary>
        public static readonly string IviComRepCapIdentifierParameter;

        /// <summary>
        /// Defines help for IviCom RepCapItemName parameter.
        /// </summary>
        public static readonly string IviComRepCapItemNameParameter;

        /// <summary>
        /// Defines help for IviCom RepCapItem property.
        /// </summary>
        public static readonly string IviComRepCapItemProperty;

        /// <summary>
        /// Defines help for IviCom RepCapNameIndex parameter.
        /// </summary>
        public static readonly string IviComRepCapNameIndexParameter;

        /// <summary>
        /// Defines help for IviCom RepCap Name property.
        /// </summary>
        public static readonly string IviComRepCapNameProperty;

        /// <summary>
        /// Defines help for IviCom Selector property.
        /// </summary>
        public static readonly string IviComRepCapSelectorProperty;

        /// <summary>
        /// Defines help for IviC RepCapIdentifier parameter.
        /// </summary>
        public static readonly string IviCRepCapIdentifierParameter;

        /// <summary>
        /// Defines help for IviC RepCapName function.
        /// </summary>
        public static readonly string IviCRepCapNameFunction;

        /// <summary>
        /// Defines help for IviC RepCapNameIndex parameter.
        /// </summary>
        public static readonly string IviCRepCapNameIndexParameter;

        /// <summary>
        /// Defines help for IviC RepCapName parameter.
        /// </summary>
        public static readonly string IviCRepCapNameNameParameter;

        /// <summary>
        /// Defines help for IviC RepCapSelector attribute.
        /// </summary>
        public static readonly string IviCRepCapSelectorAttribute;

        /// <summary>
        /// Defines help for IviC RepCapSelector function.
        /// </summary>
        public static readonly string IviCRepCapSelectorFunction;
        
        /// <summary>
        /// Defines help for IviC RepCapSelector name parameter.
        /// </summary>
        public static readonly string IviCRepCapSelectorNameParameter;

        /// <summary>
        /// Defines help for IviC actual size parameter.
        /// </summary>
        public static readonly string IviCActualSizeParameter;

        /// <summary>
        /// Defines help for IviC buffer size parameter.
        /// </summary>
        public static readonly string IviCBufferSizeParameter;

        /// <summary>
        /// Defines help for IviC attribute accessor.
        /// </summary>
        public static readonly string IviCAttributeAccessor;

        /// <summary>
        /// Defines the member <see cref="IviCSessionParameter"/>
        /// </summary>
        public static readonly string IviCSessionParameter;

        /// <summary>
        /// Defines the member <see cref="IviCAttributeIdParameter"/>
        /// </summary>
        public static readonly string IviCAttributeIdParameter;

        /// <summary>
        /// Defines the member <see cref="IviCAttributeValueParameter"/>
        /// </summary>
        public static readonly string IviCAttributeValueParameter;

        /// <summary>
        /// Defines the member <see cref="IviCIOSessionAttribute"/>
        /// </summary>
        public static readonly string IviCIOSessionAttribute;

        /// <summary>
        /// Defines the member <see cref="IviCIOTimeoutAttribute"/>
        /// </summary>
        public static readonly string IviCIOTimeoutAttribute;

        /// <summary>
        /// Defines the member <see cref="IviCReadBytesMethod"/>
        /// </summary>
        public static readonly string IviCReadBytesMethod;

        /// <summary>
        /// Defines the member <see cref="IviCReadBytesMethodParam_actualSize"/>
        /// </summary>
        public static readonly string IviCReadBytesMethodParam_actualSize;

        /// <summary>
        /// Defines the member <see cref="IviCReadBytesMethodParam_maxSize"/>
        /// </summary>
        public static readonly string IviCReadBytesMethodParam_maxSize;

        /// <summary>
        /// Defines the member <see cref="IviCReadBytesMethodParam_value"/>
        /// </summary>
        public static readonly string IviCReadBytesMethodParam_value;

        /// <summary>
        /// Defines the member <see cref="IviCWriteBytesMethod"/>
        /// </summary>
        public static readonly string IviCWriteBytesMethod;

        /// <summary>
        /// Defines the member <see cref="IviCWriteBytesMethodParam_size"/>
        /// </summary>
        public static readonly string IviCWriteBytesMethodParam_size;

        /// <summary>
        /// Defines the member <see cref="IviCWriteBytesMethodParam_value"/>
        /// </summary>
        public static readonly string IviCWriteBytesMethodParam_value;

        /// <summary>
        /// Defines the member <see cref="IviCWriteBytesMethodParam_written"/>
        /// </summary>
        public static readonly string IviCWriteBytesMethodParam_written;

        /// <summary>
        /// Defines the member <see cref="IviNetIOSessionProperty"/>
        /// </summary>
        public static readonly string IviNetIOSessionProperty;

        /// <summary>
        /// Defines the member <see cref="IviNetIOTimeoutProperty"/>
        /// </summary>
        public static readonly string IviNetIOTimeoutProperty;

        /// <summary>
        /// Defines the member <see cref="IviNetReadBytesMethod"/>
        /// </summary>
        public static readonly string IviNetReadBytesMethod;

        /// <summary>
        /// Defines the member <see cref="IviNetReadBytesMethodReturnValue"/>
        /// </summary>
        public static readonly string IviNetReadBytesMethodReturnValue;

        /// <summary>
        /// Defines the member <see cref="IviNetReadStringMethod"/>
        /// </summary>
        public static readonly string IviNetReadStringMethod;

        /// <summary>
        /// Defines the member <see cref="IviNetReadStringMethodReturnValue"/>
        /// </summary>
        public static readonly string IviNetReadStringMethodReturnValue;

        /// <summary>
        /// Defines the member <see cref="IviNetSystemInterface"/>
        /// </summary>
        public static readonly string IviNetSystemInterface;

        /// <summary>
        /// Defines the member <see cref="IviNetWriteBytesMethod"/>
        /// </summary>
        public static readonly string IviNetWriteBytesMethod;

        /// <summary>
        /// Defines the member <see cref="IviNetWriteBytesMethodParam"/>
        /// </summary>
        public static readonly string IviNetWriteBytesMethodParam;

        /// <summary>
        /// Defines the member <see cref="IviNetWriteStringMethod"/>
        /// </summary>
        public static readonly string IviNetWriteStringMethod;

        /// <summary>
        /// Defines the member <see cref="IviNetWriteStringMethodParam"/>
        /// </summary>
        public static readonly string IviNetWriteStringMethodParam;

        /// <summary/>
        static HelpSummaries() {
            // Each field is set only once, here, when the class is first used; since the fields
            // are readonly, changing a text means editing the matching resource accessor.
            IviNetConstructor = HelpSummaryResources.IviNetConstructor();
            IviNetConstructorResourceNameParameter = HelpSummaryResources.IviNetConstructorResourceNameParameter();
            IviNetConstructorIdQueryParameter = HelpSummaryResources.IviNetConstructorIdQueryParameter();
            IviNetConstructorResetParameter = HelpSummaryResources.IviNetConstructorResetParameter();
            IviNetConstructorLockTypeParameter = HelpSummaryResources.IviNetConstructorLockTypeParameter();
            IviNetConstructorAccessKeyParameter = HelpSummaryResources.IviNetConstructorAccessKeyParameter();
            IviNetConstructorOptionsParameter = HelpSummaryResources.IviNetConstructorOptionsParameter();
            IviNetInterface = HelpSummaryResources.IviNetInterface();
            IviNetRepCapCollectionClass = HelpSummaryResources.IviNetRepCapCollectionClass();
            IviNetRepCapCollectionInterface = HelpSummaryResources.IviNetRepCapCollectionInterface();
            IviNetRepCapInterface = HelpSummaryResources.IviNetRepCapInterface();
            IviNetRepCapClass = HelpSummaryResources.IviNetRepCapClass();
            IviNetRepCapCountProperty = HelpSummaryResources.IviNetRepCapCountProperty();
            IviNetRepCapGetNameMethod = HelpSummaryResources.IviNetRepCapGetNameMethod();
            IviNetRepCapGetNameMethod_retVal = HelpSummaryResources.IviNetRepCapGetNameMethodReturnValue();
            IviNetRepCapIdentifierParameter = HelpSummaryResources.IviNetRepCapIdentifierParameter();
            IviNetRepCapIndexParameter = HelpSummaryResources.IviNetRepCapIndexParameter();
            // This line and the line before it both read IviNetRepCapIndexParameter, so the selector property and the index
            // parameter get the same help text.
            IviNetRepCapSelectorProperty = HelpSummaryResources.IviNetRepCapIndexParameter();
            IviNetInterfaceReferenceProperty = HelpSummaryResources.IviNetInterfaceReferenceProperty();
            IviNetMainDriverClass = HelpSummaryResources.IviNetMainDriverClass();
            IviNetRootInterface = HelpSummaryResources.IviNetRootInterface();
            IDisposable_Dispose = HelpSummaryResources.IDisposableDispose();
            IServiceProvder_GetService = HelpSummaryResources.IServiceProviderGetService();
            IServiceProvder_GetService_serviceType = HelpSummaryResources.IServiceProviderGetServiceServiceTypeParameter();
            IServiceProvder_GetService_retVal = HelpSummaryResources.IServiceProviderGetServiceReturnValue();
            IEnumerable_GetEnumerator = HelpSummaryResources.IEnumerableGetEnumerator();
            IEnumerable_GetEnumerator_retVal = HelpSummaryResources.IEnumerableGetEnumeratorReturnValue();
            IviComClass = HelpSummaryResources.IviComClass();
            IviComInterface = HelpSummaryResources.IviComInterface();
            IviComInterfaceReferenceProperty = HelpSummaryResources.IviComInterfaceReferenceProperty();
            IviComRepCapCountProperty = HelpSummaryResources.IviComRepCapCountProperty();
            IviComRepCapIdentifierParameter = HelpSummaryResources.IviComRepCapIdentifierParameter();
            IviComRepCapItemNameParameter = HelpSummaryResources.IviComRepCapItemNameParameter();
            IviComRepCapItemProperty = HelpSummaryResources.IviComRepCapItemProperty();
            IviComRepCapNameIndexParameter = HelpSummaryResources.IviComRepCapNameIndexParameter();
            IviComRepCapNameProperty = HelpSummaryResources.IviComRepCapNameProperty();
            IviComRepCapSelectorProperty = HelpSummaryResources.IviComRepCapSelectorProperty();
            IviCRepCapIdentifierParameter = HelpSummaryResources.IviCRepCapIdentifierParameter();
            IviCRepCapNameFunction = HelpSummaryResources.IviCRepCapNameFunction();
            IviCRepCapNameIndexParameter = HelpSummaryResources.IviCRepCapNameIndexParameter();
            IviCRepCapNameNameParameter = HelpSummaryResources.IviCRepCapNameNameParameter();
            IviCRepCapSelectorAttribute = HelpSummaryResources.IviCRepCapSelectorAttribute();
            IviCRepCapSelectorFunction = HelpSummaryResources.IviCRepCapSelectorFunction();
            IviCRepCapSelectorNameParameter = HelpSummaryResources.IviCRepCapSelectorNameParameter();
            IviCActualSizeParameter = HelpSummaryResources.IviCActualSizeParameter();
            IviCBufferSizeParameter = HelpSummaryResources.IviCBufferSizeParameter();
            IviCAttributeAccessor = HelpSummaryResources.IviCAttributeAccessor();
            // Each resource accessor is linked to its field only by this assignment, so fields
            // must not be reordered or renamed without checking these pairs.
            IviCSessionParameter = HelpSummaryResources.IviCSessionParameter();
            IviCAttributeIdParameter = HelpSummaryResources.IviCAttributeIdParameter();
            IviCAttributeValueParameter = HelpSummaryResources.IviCAttributeValueParameter();
            IviCIOSessionAttribute = HelpSummaryResources.IviCIOSessionAttribute();
            IviCIOTimeoutAttribute = HelpSummaryResources.IviCIOTimeoutAttribute();
            IviCReadBytesMethod = HelpSummaryResources.IviCReadBytesMethod();
            IviCReadBytesMethodParam_actualSize = HelpSummaryResources.IviCReadBytesMethodParam_actualSize();
            IviCReadBytesMethodParam_maxSize = HelpSummaryResources.IviCReadBytesMethodParam_maxSize();
            IviCReadBytesMethodParam_value = HelpSummaryResources.IviCReadBytesMethodParam_value();
            IviCWriteBytesMethod = HelpSummaryResources.IviCWriteBytesMethod();
            IviCWriteBytesMethodParam_size = HelpSummaryResources.IviCWriteBytesMethodParam_size();
            IviCWriteBytesMethodParam_value = HelpSummaryResources.IviCWriteBytesMethodParam_value();
            IviCWriteBytesMethodParam_written = HelpSummaryResources.IviCWriteBytesMethodParam_written();
            IviNetIOSessionProperty = HelpSummaryResources.IviNetIOSessionProperty();
            IviNetIOTimeoutProperty = HelpSummaryResources.IviNetIOTimeoutProperty();
            IviNetReadBytesMethod = HelpSummaryResources.IviNetReadBytesMethod();
            IviNetReadBytesMethodReturnValue = HelpSummaryResources.IviNetReadBytesMethodReturnValue();
            IviNetReadStringMethod = HelpSummaryResources.IviNetReadStringMethod();
            IviNetReadStringMethodReturnValue = HelpSummaryResources.IviNetReadStringMethodReturnValue();
            IviNetSystemInterface = HelpSummaryResources.IviNetSystemInterface();
            IviNetWriteBytesMethod = HelpSummaryResources.IviNetWriteBytesMethod();
            IviNetWriteBytesMethodParam = HelpSummaryResources.IviNetWriteBytesMethodParam();
            IviNetWriteStringMethod = HelpSummaryResources.IviNetWriteStringMethod();
            IviNetWriteStringMethodParam = HelpSummaryResources.IviNetWriteStringMethodParam();
        }
    }
}
