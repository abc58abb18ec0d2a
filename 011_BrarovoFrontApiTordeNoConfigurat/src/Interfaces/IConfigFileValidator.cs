/*
 * Contract for checking one configuration file: Validate returns the problems it finds as a list.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.TordeNo.Configuration.Models;

namespace Brarovo.Front.Api.TordeNo.Configuration.Interfaces
{
    public interface IConfigFileValidator
    {
        List<ValidationResult> Validate();
    }
}
