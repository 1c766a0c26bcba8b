/*
 * Placeholder IOperation implementations: DummyOperation reports Nop with a null value, a dummy
 * source location and uint.MaxValue as its offset, and the empty subclasses inherit all of this.
 */
using Microsoft.Cci;

internal class DummyOperation : IOperation
{
    public ILocation Location
    {
        get
        {
            return SourceDummy.PrimarySourceLocation;
        }
    }

    public uint Offset
    {
        get
        {
            return uint.MaxValue;
        }
    }

    public OperationCode OperationCode
    {
        get
        {
            return OperationCode.Nop;
        }
    }

    public object Value
    {
        get
        {
            return null;
        }
    }
}

internal abstract class DummyOperationBase : DummyOperation
{
}

internal class DefaultOperation : DummyOperationBase
{
}

internal class PlaceholderOperation : DummyOperationBase
{
}

/// <summary>
/// Re-implements IOperation so that reads through the interface report Endfinally, while the
/// inherited public OperationCode property still returns Nop when read through the class type.
/// </summary>
internal class EndFinallyOperation : DummyOperationBase, IOperation
{
    OperationCode IOperation.OperationCode
    {
        get
        {
            return OperationCode.Endfinally;
        }
    }
}
