/*
 * Declares a delegate type that turns a double into an object.
 */
using Microsoft.Cci.MutableCodeModel;
using ZennoVex.Nimbus.Build.Tasks;

internal delegate object DoubleToObjectConverter(double value);
