// A stand-in for the Specifications assembly that SpecificationsAssemblyResolver loads: outside
// code that can't be had here. The resolver calls none of its members, so it holds no code.
