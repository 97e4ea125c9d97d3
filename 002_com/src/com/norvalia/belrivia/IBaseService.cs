namespace com.norvalia.belrivia
{
    /**
     * 此接口是对一个服务驱动类的基本抽象 
     */
    public interface IBaseService
    {
        /// <summary>
        /// 设置参数
        /// </summary>
        void SetParams(BaseParam param);
    }
}
