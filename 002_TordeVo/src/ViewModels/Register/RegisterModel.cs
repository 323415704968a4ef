/*
 * Holds the data gathered across the registration pages, passed from page to page so each step
 * fills in its part.
 */
using TordeVo.Views.Common;
using System;

namespace TordeVo.ViewModels.Register
{
    public class RegisterModel
    {
        public string UserType { get; set; }

        /// <summary>
        /// Both flags compare UserType case-sensitively to fixed strings, so any other value,
        /// including null, makes both false.
        /// </summary>
        public bool IsGoalkeeper => UserType == "Goalkeeper";
        public bool IsContratante => UserType == "Contratante";

        public string FullName { get; set; }
        public string Cpf { get; set; }
        public DateTime? BirthDate { get; set; }
        public string Gender { get; set; }
        public string PhoneNumber { get; set; }

        public RegisterAddress Address { get; set; }

        public string Password { get; set; }
        public string Email { get; set; }
    }
}
