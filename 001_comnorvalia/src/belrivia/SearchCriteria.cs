/*
 * Maps each sort criterion in SC_Type to a fixed sort string.
 */
namespace com.norvalia.belrivia {
	
	public class SearchCriteria {
	
		public enum SC_Type {
			SC_INVALID = -1,
			SC_POPULAR = 0,
			SC_QUANTITIY = 1,
			SC_PRICE_RISE = 2,
			SC_PRICE_DOWN = 3,
			SC_CREDIT = 4
		}
	
	    public static string getString(SC_Type criteria) {
	        switch (criteria) {
	            case SC_Type.SC_POPULAR:
	                return "_coefp";
	            case SC_Type.SC_QUANTITIY:
	                return "_sale";
				case SC_Type.SC_PRICE_RISE:
					return "bid";
				case SC_Type.SC_PRICE_DOWN:
					return "_bid";
				case SC_Type.SC_CREDIT:
					return "_ratesum";
				// SC_INVALID and any undefined value fall back to the SC_POPULAR string.
				default:
					return "_coefp";
	        }
	    }
	}
}
