/*
 * Sponsor data: a versioned set with its own image and a sponsor list, each sponsor having an id,
 * a name, an external link, an image and a display flag.
 */
using System;
using System.Collections.Generic;

namespace TordeVo.Models;

public class SponsorsDataModel
{
    public int Version { get; set; }
    public string ImageUrl { get; set; }
    public List<Sponsor> Items { get; set; }
}
public class Sponsor
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string ExternalUrl { get; set; }
    public string ImageUrl { get; set; }
    public bool ShouldDisplay { get; set; }
}
