using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus.Build.Tasks
{
    /// <summary>
    /// Writes the MATLAB wrapper of an IVI-COM driver: one classdef file per interface of the
    /// driver's type library, whose methods and dependent properties call through to the COM
    /// object, and one file for the root class, whose constructor creates the driver from its
    /// ProgId with actxserver.
    /// </summary>
    public class MatlabBuilder
    {
        public void BuildMatlab(IviComInfo ivicom, string outputFolder)
        {
            var typeLib = ivicom.TypeLib;

            foreach (IviComInterface intf in typeLib.Interfaces)
            {
                File.WriteAllText(Path.Combine(outputFolder, intf.Name + ".m"),
                    BuildInterfaceFile(ivicom, intf));
            }

            var rootClass = typeLib.RootClass;
            var rootInterface = typeLib.RootInterface;
            if (rootClass != null && rootInterface != null)
            {
                File.WriteAllText(Path.Combine(outputFolder, rootClass.Name + ".m"),
                    BuildRootClassFile(ivicom, rootClass, rootInterface));
            }
        }

        private static string BuildInterfaceFile(IviComInfo ivicom, IviComInterface intf)
        {
            var typeLib = ivicom.TypeLib;
            var properties = intf.GetAllProperties(true);
            var methods = intf.GetAllMethods(true);

            var sb = new StringBuilder();
            AppendHeader(sb, ivicom, string.Format("interface {0}", intf.Name));
            sb.AppendFormat("classdef {0} < handle", intf.Name).AppendLine();
            sb.AppendLine("    properties (SetAccess = private)");
            sb.AppendLine("        ComObject");
            sb.AppendLine("    end");

            if (properties.Length > 0)
            {
                sb.AppendLine("    properties (Dependent)");
                foreach (var property in properties)
                {
                    sb.AppendFormat("        {0}", property.Name).AppendLine();
                }
                sb.AppendLine("    end");
            }

            sb.AppendLine("    methods");
            sb.AppendFormat("        function obj = {0}(comObject)", intf.Name).AppendLine();
            sb.AppendLine("            obj.ComObject = comObject;");
            sb.AppendLine("        end");

            foreach (var property in properties)
            {
                if (property.IsReadable)
                {
                    // A property that refers to another interface of this type library returns
                    // that interface's wrapper, so the driver's hierarchy can be walked in MATLAB.
                    var referenced = property.Type as IviComInterface;
                    var wrapsInterface = referenced != null && typeLib.Interfaces.Contains(referenced);
                    sb.AppendFormat("        function value = get.{0}(obj)", property.Name).AppendLine();
                    sb.AppendFormat(wrapsInterface
                            ? "            value = {1}(obj.ComObject.{0});"
                            : "            value = obj.ComObject.{0};",
                        property.Name, wrapsInterface ? referenced.Name : null).AppendLine();
                    sb.AppendLine("        end");
                }
                if (property.IsWritable)
                {
                    sb.AppendFormat("        function set.{0}(obj, value)", property.Name).AppendLine();
                    sb.AppendFormat("            obj.ComObject.{0} = value;", property.Name).AppendLine();
                    sb.AppendLine("        end");
                }
            }

            foreach (var method in methods)
            {
                var inputs = method.Parameters.Cast<IviComParameter>()
                    .Where(p => p.Direction != ParameterDirection.Out).Select(p => p.Name).ToList();
                var outputs = new List<string>();
                if (method.ReturnValueType != null && method.ReturnValueType != IviComPrimitiveType.Void)
                {
                    outputs.Add("retVal");
                }
                outputs.AddRange(method.Parameters.Cast<IviComParameter>()
                    .Where(p => p.Direction != ParameterDirection.In).Select(p => p.Name));

                var call = string.Format("obj.ComObject.{0}({1});", method.Name, string.Join(", ", inputs));
                var outputList = outputs.Count > 0 ? string.Format("[{0}]", string.Join(", ", outputs)) : null;
                inputs.Insert(0, "obj");

                sb.AppendFormat(outputList != null ? "        function {2} = {0}({1})" : "        function {0}({1})",
                    method.Name, string.Join(", ", inputs), outputList).AppendLine();
                sb.AppendFormat(outputList != null ? "            {1} = {0}" : "            {0}",
                    call, outputList).AppendLine();
                sb.AppendLine("        end");
            }

            sb.AppendLine("    end");
            sb.AppendLine("end");
            return sb.ToString();
        }

        private static string BuildRootClassFile(IviComInfo ivicom, IviComClass rootClass, IviComInterface rootInterface)
        {
            var sb = new StringBuilder();
            AppendHeader(sb, ivicom, string.Format("class {0} (ProgId {1})", rootClass.Name, rootClass.ProgId));
            sb.AppendFormat("classdef {0} < {1}", rootClass.Name, rootInterface.Name).AppendLine();
            sb.AppendLine("    methods");
            sb.AppendFormat("        function obj = {0}()", rootClass.Name).AppendLine();
            sb.AppendFormat("            obj@{0}(actxserver('{1}'));", rootInterface.Name, rootClass.ProgId).AppendLine();
            sb.AppendLine("        end");
            sb.AppendLine("    end");
            sb.AppendLine("end");
            return sb.ToString();
        }

        private static void AppendHeader(StringBuilder sb, IviComInfo ivicom, string subject)
        {
            sb.AppendFormat("% MATLAB wrapper for the {0} of the IVI-COM driver {1}.", subject, ivicom.Driver.Name).AppendLine();
            sb.AppendLine("% Generated by GenerateMatlabWrapper; changes are lost when it runs again.");
        }
    }
}
