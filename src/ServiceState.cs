/*
 * Two service states: HealthCheck is zero and the default, and Login is one.
 */
namespace lanvarex
{
	public enum ServiceState  
	{
		HealthCheck,
		Login
	}
}
