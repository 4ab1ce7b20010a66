/*
 * Relays advanced hand settings between .NET callers and a script library reached through EdgeJs,
 * using the connector's shared libInstance that other parts of this partial class are expected to
 * set up. Each getter calls the same-named member of libInstance with null as its only argument,
 * awaits it and hands the result back untyped as object. Each setter passes the caller's value
 * straight through. Neither kind checks, converts or caches anything, so type and range rules live
 * in the library.
 */
namespace dravafen.hand.sharedlibraryconnector
{
	using System;
	using System.Threading.Tasks;
	using dravafen.hand.interfaces;
	using EdgeJs;
	
	public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
	{
		/// <summary>
		/// The getters for sensors 4 to 8 of the mouse left click follow one pattern: null is
		/// passed because the call carries no input, and the awaited result is returned as it
		/// comes.
		/// </summary>
		public async Task<object> getMouseSensorForLeftClick4()
		{
			return await libInstance.getMouseSensorForLeftClick4(null);
		}
		public async Task<object> getMouseSensorForLeftClick5()
		{
			return await libInstance.getMouseSensorForLeftClick5(null);
		}
		public async Task<object> getMouseSensorForLeftClick6()
		{
			return await libInstance.getMouseSensorForLeftClick6(null);
		}
		public async Task<object> getMouseSensorForLeftClick7()
		{
			return await libInstance.getMouseSensorForLeftClick7(null);
		}
		public async Task<object> getMouseSensorForLeftClick8()
		{
			return await libInstance.getMouseSensorForLeftClick8(null);
		}
		
		/// <summary>
		/// These readings of click force, digit position, pattern change, dampening and grip use
		/// the same await-and-return relay, so a failed library call surfaces at the caller's
		/// await.
		/// </summary>
		public async Task<object> getMouseClickForce()
		{
			return await libInstance.getMouseClickForce(null);
		}
		public async Task<object> getMouseDigitPosition()
		{
			return await libInstance.getMouseDigitPosition(null);
		}
		public async Task<object> getPatternChangeSpeed()
		{
			return await libInstance.getPatternChangeSpeed(null);
		}
		public async Task<object> getPatternChangeForce()
		{
			return await libInstance.getPatternChangeForce(null);
		}
		public async Task<object> getOpenDampen()
		{
			return await libInstance.getOpenDampen(null);
		}
		public async Task<object> getCloseDampen()
		{
			return await libInstance.getCloseDampen(null);
		}
		public async Task<object> getGripSpeed()
		{
			return await libInstance.getGripSpeed(null);
		}
		public async Task<object> getGripForce()
		{
			return await libInstance.getGripForce(null);
		}
		/// <summary>
		/// Each setter makes the call and returns at once, without waiting for it or reading any
		/// result, so a caller cannot tell from here when or whether a value took effect.
		/// </summary>
		public void setSensorCount(object value)                     {libInstance.setSensorCount(value);}
		public void setOneSensorMode(object value)                   {libInstance.setOneSensorMode(value);}
		public void setOneSensorRegripTimer(object value)            {libInstance.setOneSensorRegripTimer(value);}
		public void setOneSensorAutoRevert(object value)             {libInstance.setOneSensorAutoRevert(value);}
		/// <summary>
		/// The eight fine-control flags are forwarded one by one, each value passed as given.
		/// </summary>
		public void setFineControlFlag1(object value)                {libInstance.setFineControlFlag1(value);}
		public void setFineControlFlag2(object value)                {libInstance.setFineControlFlag2(value);}
		public void setFineControlFlag3(object value)                {libInstance.setFineControlFlag3(value);}
		public void setFineControlFlag4(object value)                {libInstance.setFineControlFlag4(value);}
		public void setFineControlFlag5(object value)                {libInstance.setFineControlFlag5(value);}
		public void setFineControlFlag6(object value)                {libInstance.setFineControlFlag6(value);}
		public void setFineControlFlag7(object value)                {libInstance.setFineControlFlag7(value);}
		public void setFineControlFlag8(object value)                {libInstance.setFineControlFlag8(value);}
		/// <summary>
		/// The hold-open, double-pulse and co-contraction timings are passed without unit
		/// conversion, so the caller must already use the units the library expects.
		/// </summary>
		public void setHoldOpenPeriod(object value)                  {libInstance.setHoldOpenPeriod(value);}
		public void setDoublePulsePeriod(object value)               {libInstance.setDoublePulsePeriod(value);}
		public void setLongCoContraction(object value)               {libInstance.setLongCoContraction(value);}
		public void setLongHoldOpen(object value)                    {libInstance.setLongHoldOpen(value);}
		public void setCoContractionPeriod(object value)             {libInstance.setCoContractionPeriod(value);}
	}
}
