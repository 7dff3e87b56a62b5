namespace SplineUtilities { } namespace DecalSystem { }
