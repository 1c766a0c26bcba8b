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

        internal static string A()
        {
            return ResourceManager.GetString("A", Culture);
        }

        internal static string B()
        {
            return ResourceManager.GetString("B", Culture);
        }

        internal static string C()
        {
            return ResourceManager.GetString("C", Culture);
        }

        internal static string D()
        {
            return ResourceManager.GetString("D", Culture);
        }

        internal static string E()
        {
            return ResourceManager.GetString("E", Culture);
        }

        internal static string F()
        {
            return ResourceManager.GetString("F", Culture);
        }

        internal static string G()
        {
            return ResourceManager.GetString("G", Culture);
        }

        internal static string H()
        {
            return ResourceManager.GetString("H", Culture);
        }

        internal static string I()
        {
            return ResourceManager.GetString("I", Culture);
        }

        internal static string J()
        {
            return ResourceManager.GetString("J", Culture);
        }

        internal static string K()
        {
            return ResourceManager.GetString("K", Culture);
        }

        internal static string L()
        {
            return ResourceManager.GetString("L", Culture);
        }

        internal static string M()
        {
            return ResourceManager.GetString("M", Culture);
        }

        internal static string N()
        {
            return ResourceManager.GetString("N", Culture);
        }

        internal static string O()
        {
            return ResourceManager.GetString("O", Culture);
        }

        internal static string P()
        {
            return ResourceManager.GetString("P", Culture);
        }

        internal static string Q()
        {
            return ResourceManager.GetString("Q", Culture);
        }

        internal static string R()
        {
            return ResourceManager.GetString("R", Culture);
        }

        internal static string S()
        {
            return ResourceManager.GetString("S", Culture);
        }

        internal static string T()
        {
            return ResourceManager.GetString("T", Culture);
        }

        internal static string V()
        {
            return ResourceManager.GetString("V", Culture);
        }

        internal static string W()
        {
            return ResourceManager.GetString("W", Culture);
        }

        internal static string X()
        {
            return ResourceManager.GetString("X", Culture);
        }

        internal static string a()
        {
            return ResourceManager.GetString("a_", Culture);
        }

        internal static string b()
        {
            return ResourceManager.GetString("b_", Culture);
        }

        internal static string c()
        {
            return ResourceManager.GetString("c_", Culture);
        }

        internal static string d()
        {
            return ResourceManager.GetString("d_", Culture);
        }

        internal static string e()
        {
            return ResourceManager.GetString("e_", Culture);
        }

        internal static string f()
        {
            return ResourceManager.GetString("f_", Culture);
        }

        internal static string g()
        {
            return ResourceManager.GetString("g_", Culture);
        }

        internal static string h()
        {
            return ResourceManager.GetString("h_", Culture);
        }

        internal static string i()
        {
            return ResourceManager.GetString("i_", Culture);
        }

        internal static string j()
        {
            return ResourceManager.GetString("j_", Culture);
        }

        internal static string k()
        {
            return ResourceManager.GetString("k_", Culture);
        }

        internal static string l()
        {
            return ResourceManager.GetString("l_", Culture);
        }

        internal static string m()
        {
            return ResourceManager.GetString("m_", Culture);
        }

        internal static string n()
        {
            return ResourceManager.GetString("n_", Culture);
        }

        internal static string o()
        {
            return ResourceManager.GetString("o_", Culture);
        }

        internal static string p()
        {
            return ResourceManager.GetString("p_", Culture);
        }

        internal static string q()
        {
            return ResourceManager.GetString("q_", Culture);
        }

        internal static string r()
        {
            return ResourceManager.GetString("r_", Culture);
        }

        internal static string s()
        {
            return ResourceManager.GetString("s_", Culture);
        }

        internal static string t()
        {
            return ResourceManager.GetString("t_", Culture);
        }

        internal static string u()
        {
            return ResourceManager.GetString("u", Culture);
        }

        internal static string v()
        {
            return ResourceManager.GetString("v_", Culture);
        }

        internal static string w()
        {
            return ResourceManager.GetString("w_", Culture);
        }

        internal static string x()
        {
            return ResourceManager.GetString("x_", Culture);
        }

        internal static string y()
        {
            return ResourceManager.GetString("y", Culture);
        }

        internal static string z()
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
