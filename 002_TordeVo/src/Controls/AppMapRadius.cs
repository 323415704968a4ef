/*
 * Map whose initial view centres on the user's saved address, else the current location, else a
 * fixed default point with a wider radius. It also holds a CustomCircle and raises PropertyChanged
 * whenever one is assigned.
 */
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;
using Map = Microsoft.Maui.Controls.Maps.Map;
using Location = Microsoft.Maui.Devices.Sensors.Location;
using Microsoft.Maui.Graphics;

using TordeVo.AppConfig;
using static TordeVo.Common.Extensions.NumberExtensions;

namespace TordeVo.Controls;

public class AppMapRadius : Map
{
	/// <summary>
	/// Static because it runs inside the base constructor call, once per map. Later location
	/// changes do not move the map.
	/// </summary>
	static MapSpan GetInitialPosition()
	{
		var default_used = false;

		Location locationUsed = null;

		// The address is used only when both coordinates pass IsNot(0).
		if (PrisaviaSettings.User.Current.Address.Longitude.IsNot(0) && PrisaviaSettings.User.Current.Address.Latitude.IsNot(0))
		{
			locationUsed = new(PrisaviaSettings.User.Current.Address.Latitude.Value, PrisaviaSettings.User.Current.Address.Longitude.Value);
		}
		else if (PrisaviaSettings.User.CurrentLocation is not null)
		{
			locationUsed = new(PrisaviaSettings.User.CurrentLocation.Latitude, PrisaviaSettings.User.CurrentLocation.Longitude);
		}

		if (locationUsed is null)
		{
			// Default position when no location is known
			locationUsed = new(-25.429296, -49.266755);
			default_used = true;
		}

		// 1 km around a known location, 15 km around the default point.
		return MapSpan.FromCenterAndRadius(locationUsed, Distance.FromKilometers(default_used ? 15 : 1));
	}

	CustomCircle circle;

	public AppMapRadius() : base(GetInitialPosition())
	{

	}

	public new CustomCircle Circle
	{
		get { return circle; }
		set
		{
			circle = value;
			OnPropertyChanged();
		}
	}
}

public class PrisaviaMapPin : Microsoft.Maui.Controls.Maps.Pin
{
	public PrisaviaMapPin()
	{
	
	}
}

public class CustomCircle
{
	public Location Position { get; set; }
	public int Radius { get; set; }
}
