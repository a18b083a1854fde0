/*
 * Counts calls: IsReady returns false and increments step until step equals range, then returns
 * true and resets step to 0. For example, with range 3 and startstep 1 the calls return false,
 * false, true.
 */
#region Using directives


#endregion
namespace RallaLix.Model.utils
{
	public class TimeOutManager
	{
		#region Fields
		protected int range;
		protected int step;
		protected int startstep;
		#endregion

		#region Constructors
		protected TimeOutManager()
		{
		}

		public TimeOutManager(int range, int startstep)
		{
			this.range = range;
			step = this.startstep = startstep;

		}
		#endregion
	  
		#region Methods
		public virtual bool IsReady()
		{
			if(step!= range)
			{
				step++;
				return false;
			}
			else
			{
				step = 0;
				return true;
			}
		}
		public virtual void Reset()
		{
			step = startstep;
		}
		#endregion  
	}
}
