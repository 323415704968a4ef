using FluentValidation;
using TordeVo.Extensions;
using TordeVo.Models;
using TordeVo.Models.ApiModels;
using TordeVo.Models.Enums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Models.Maps;
using TordeVo.Models.CommandModels;
using TordeVo.Services.Interfaces;
using TordeVo.Services.SignalR;
using TordeVo.Validators;
using TordeVo.ViewModels.Base;
using Microsoft.Maui.ApplicationModel.Communication;
using TordeVo.ViewModels.Scheduling;
using TordeVo.ViewModels.Calendar;
using Sharpnado.TaskLoaderView;
using LinkApi = TordeVo.Extensions.ApiOnDeviceConstants.LinkApiEndpoints;
using Newtonsoft.Json;
using CommunityToolkit.Maui.Core.Extensions;
using Plugin.Maui.Calendar.ViewModel;
using TordeVo.Services.Platform;

namespace TordeVo.ViewModels.Convocation;

/// <summary>
/// Enum for the two tabs on the specific goalkeeper convocation screen. Code that switches on these
/// values or stores them as numbers depends on the order MyGoalkeepers, then Recommended.
/// </summary>
public enum ConvocationSpecificGoalkeeperTabs
{
    MyGoalkeepers,
    Recommended
}
