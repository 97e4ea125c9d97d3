/*
 * Empty subclass of BaseBusiness that LogisticsItem extends; adds no members.
 */
namespace com.norvalia.belrivia
{
    public class UnitService : BaseBusiness
    { 
        public UnitService() { }
        
    }
}
