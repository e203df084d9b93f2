namespace Rewired {class X{}}
