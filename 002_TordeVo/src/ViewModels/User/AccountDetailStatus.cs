/*
 * Three account detail states; an unset value defaults to Pending.
 */
using CommunityToolkit.Mvvm.Input;
using TordeVo.Models.GeneralApiModels;

namespace TordeVo.ViewModels.User;

public enum AccountDetailStatus { Pending, InAnalysis, Completed }
