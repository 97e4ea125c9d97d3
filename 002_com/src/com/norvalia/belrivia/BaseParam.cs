namespace com.norvalia.belrivia
{
    /// <summary>
    /// Base of the business parameters. A data provider keeps the parameters of its last request
    /// (SetPrevKey stores a copy in PrevParam) and sends again only when IsEqual says they changed.
    /// </summary>
    public abstract class BaseParam
    {
        public BaseParam PrevParam { get; set; }

        public abstract void SetPrevKey();

        public abstract bool IsEqual(BaseParam param);
    }
}
