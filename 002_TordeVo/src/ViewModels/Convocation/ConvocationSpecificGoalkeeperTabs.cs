/*
 * Lists the two tab choices for picking specific goalkeepers in a convocation: the user's own
 * goalkeepers and recommended ones.
 */
using FluentValidation;
using TordeVo.Extensions;
using TordeVo.Models;
using TordeVo.Models.Enums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.Interfaces;
using TordeVo.Validators;
using Microsoft.Maui.ApplicationModel.Communication;
using Sharpnado.TaskLoaderView;
using Newtonsoft.Json;
using CommunityToolkit.Maui.Core.Extensions;

namespace TordeVo.ViewModels.Convocation;

public enum ConvocationSpecificGoalkeeperTabs
{
    /// <summary>
    /// As the first member, this is the default value.
    /// </summary>
    MyGoalkeepers,
    Recommended
}
