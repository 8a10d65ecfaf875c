/*
 * Points gateway requests at GameManager.GatewayHost and adds platform and client version to each
 * request's default options.
 */
using UnityEngine;
using System.Collections;

public class GatewayRequest : WWWRequest {

  public override string BaseURL() {
    return GameManager.main.GatewayHost();
  }

  public override Hashtable DefaultOptions() {
    return new Hashtable {
      {"unity", "true"},
      {"platform", GameManager.main.PlatformName()},
      {"version", GameManager.Version}
    };
  }

}
